/*
 * Application user that adds hero, monster and army collections to the base user's repository and
 * converts them to and from HopUserData. InitUserData replaces all three collections with fresh
 * ones filled from the received data, and GetUserData builds a new HopUserData from them.
 * currentArmyId selects one army, which is resolved again on every read of currentArmy.
 */
using System.Collections.Generic;
using ClientFramework.App;
using Framework.Common.Collections;
using Framework.Photon.Data.Users;
using HopShared.App.Data;

namespace App
{
	public class HopAppUser : AppUser
	{
		public ItemCollection<int, HeroData> heroes { get; private set; }
		public ItemCollection<int, MonsterData> monsters { get; private set; }
		public ItemCollection<int, ArmyData> armies { get; private set; }

		public int currentArmyId { get; private set; }
		/// <summary>
		/// This is looked up on every read. HomeScreen and the play handlers treat a null result as
		/// having no army.
		/// </summary>
		public ArmyData currentArmy { get { return armies.GetItem(currentArmyId); } }

		public HopAppUser()
		{
			// These ids must match the ones InitUserData removes and re-adds.
			heroes = new ItemCollection<int, HeroData>() { id = "heroes" };
			repository.AddItem(heroes);

			monsters = new ItemCollection<int, MonsterData>() { id = "monsters" };
			repository.AddItem(monsters);

			armies = new ItemCollection<int, ArmyData>() { id = "armies" };
			repository.AddItem(armies);
		}

		public override void InitUserData(AppUserData userData)
		{
			// Data of any other type is rejected before the base class sees it.
			var hopUserData = userData as HopUserData;
			if (hopUserData == null)
				throw new System.Exception();

			base.InitUserData(userData);

			// Each collection is removed from the repository and replaced by a new one rather than
			// emptied. The properties are reassigned, so later reads return the new instances.
			repository.RemoveItem("monsters", true);
			monsters = new ItemCollection<int, MonsterData>() { id = "monsters" };
			repository.AddItem(monsters);

			repository.RemoveItem("heroes", true);
			heroes = new ItemCollection<int, HeroData>() { id = "heroes" };
			repository.AddItem(heroes);

			repository.RemoveItem("armies", true);
			armies = new ItemCollection<int, ArmyData>() { id = "armies" };
			repository.AddItem(armies);

			// Each item is put through MakeClone before it is added; a null dictionary simply
			// leaves that collection empty.
			if (hopUserData.monsters != null)
			{
				foreach (var monsterData in hopUserData.monsters.Values)
					monsters.AddItem(monsterData.MakeClone());
			}

			if (hopUserData.heroes != null)
			{
				foreach (var heroData in hopUserData.heroes.Values)
					heroes.AddItem(heroData.MakeClone());
			}

			if (hopUserData.armies != null)
			{
				foreach (var armyData in hopUserData.armies.Values)
					armies.AddItem(armyData.MakeClone());
			}

			// The id is taken as sent, without the existence check that SetCurrentArmy makes.
			currentArmyId = hopUserData.currentArmyId;
		}

		public override AppUserData GetUserData()
		{
			var userData = new HopUserData
			{
				id = userId,
				resources = resources.GetAllValues(),
				currentArmyId = currentArmyId
			};

			// Each item is stored as its MakeClone result, keyed by its collection key.
			var keys = heroes.GetKeys();
			userData.heroes = new Dictionary<int, HeroData>();
			foreach (var key in keys)
				userData.heroes[key] = heroes.GetItem(key).MakeClone();

			keys = monsters.GetKeys();
			userData.monsters = new Dictionary<int, MonsterData>();
			foreach (var key in keys)
				userData.monsters[key] = monsters.GetItem(key).MakeClone();

			keys = armies.GetKeys();
			userData.armies = new Dictionary<int, ArmyData>();
			foreach (var key in keys)
				userData.armies[key] = armies.GetItem(key).MakeClone();

			return userData;
		}

		public void SetCurrentArmy(int armyId)
		{
			// An unknown id resets the selection to 0 rather than keeping the previous army.
			if (armies.GetItem(armyId) == null)
			{
				currentArmyId = 0;
				return;
			}

			currentArmyId = armyId;
		}

		public override void Dispose()
		{
			if (isDisposed)
				return;

			heroes = null;
			monsters = null;
			armies = null;

			base.Dispose();
		}
	}
}
