// Stand-in for the game's Photon server applications, see README.
// The users: read once at start from users.json (format below), kept in memory.
//
// [ { "id": "alice", "password": "alice1", "name": "Alice",
//     "resources": { "gold": 100 },
//     "heroes": [ { "id": 1, "type": "Knight", "experience": 0 } ],
//     "monsters": [ { "id": 11, "type": "Swordsman" } ],
//     "armies": [ { "id": 1, "heroes": [ 1 ], "monsters": [ 11 ] } ],
//     "currentArmyId": 1 } ]
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using HopShared.App.Data;

namespace HopServer
{
	public class UserRecord
	{
		public string id { get; set; }
		public string password { get; set; }
		public string name { get; set; }
		public Dictionary<string, int> resources { get; set; }
		public List<HeroRecord> heroes { get; set; }
		public List<MonsterRecord> monsters { get; set; }
		public List<ArmyRecord> armies { get; set; }
		public int currentArmyId { get; set; }

		public HopUserData ToUserData()
		{
			var data = new HopUserData
			{
				id = id,
				resources = new Dictionary<string, int>(),
				heroes = new Dictionary<int, HeroData>(),
				monsters = new Dictionary<int, MonsterData>(),
				armies = new Dictionary<int, ArmyData>(),
				currentArmyId = currentArmyId
			};
			if (resources != null)
			{
				data.resources = new Dictionary<string, int>(resources);
			}
			foreach (var hero in heroes ?? new List<HeroRecord>())
			{
				data.heroes[hero.id] = new HeroData { id = hero.id, type = hero.type, experience = hero.experience };
				data.nextHeroId = System.Math.Max(data.nextHeroId, hero.id + 1);
			}
			foreach (var monster in monsters ?? new List<MonsterRecord>())
			{
				data.monsters[monster.id] = new MonsterData { id = monster.id, type = monster.type };
				data.nextMonsterId = System.Math.Max(data.nextMonsterId, monster.id + 1);
			}
			foreach (var army in armies ?? new List<ArmyRecord>())
			{
				data.armies[army.id] = new ArmyData
				{
					id = army.id,
					heroes = new List<int>(army.heroes ?? new List<int>()),
					monsters = new List<int>(army.monsters ?? new List<int>())
				};
				data.nextArmyId = System.Math.Max(data.nextArmyId, army.id + 1);
			}
			return data;
		}
	}

	public class HeroRecord
	{
		public int id { get; set; }
		public string type { get; set; }
		public int experience { get; set; }
	}

	public class MonsterRecord
	{
		public int id { get; set; }
		public string type { get; set; }
	}

	public class ArmyRecord
	{
		public int id { get; set; }
		public List<int> heroes { get; set; }
		public List<int> monsters { get; set; }
	}

	public class UserStore
	{
		private readonly Dictionary<string, UserRecord> _users = new Dictionary<string, UserRecord>();

		public static UserStore Load(string path)
		{
			var store = new UserStore();
			var records = JsonSerializer.Deserialize<List<UserRecord>>(File.ReadAllText(path));
			foreach (var record in records)
			{
				store._users[record.id] = record;
			}
			return store;
		}

		// null when absent
		public UserRecord Get(string userId)
		{
			UserRecord user;
			return userId != null && _users.TryGetValue(userId, out user) ? user : null;
		}
	}
}
