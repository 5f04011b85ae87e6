/*
 * Turns a JSON array of unit-type objects into a StaticGameData whose table is keyed by each
 * object's "_id". Missing fields fall back to an empty string or zero. Input that fails to parse,
 * reported as a null array, yields null rather than an empty table.
 */
using System.Collections.Generic;
using Framework.Common;
using Framework.GameCore.Data;

namespace Games.Heroes.Core
{
	public class StaticGameDataJsonParser : Framework.GameCore.Data.StaticGameDataParserBase
	{
		public override Framework.GameCore.Data.StaticGameDataBase Parse(string jsonText)
		{
			List<JsonNode> treeNodes = JsonUtils.ParseArray(jsonText);
            if (treeNodes == null)
            {
                return null;
            }
		    
            Dictionary<string, Games.Heroes.Core.Data.Static.UnitType> unitTypes = new Dictionary<string, Games.Heroes.Core.Data.Static.UnitType>();
            foreach (JsonNode node in treeNodes)
            {
                var unitType = new Games.Heroes.Core.Data.Static.UnitType();
                unitType.id = node.GetString("_id", string.Empty);
                unitType.screenName = node.GetString("ScreenName", string.Empty);
                unitType.damagePower = node.GetFloat("DamagePower", 0);
                unitType.health = node.GetFloat("Health", 0);
                unitType.attackRange = node.GetInt("AttackRange", 0);
                unitType.actionPoints = node.GetInt("ActionPoints", 0);
                unitType.moveCost = node.GetInt("MoveCost", 0);
                unitType.attackCost = node.GetInt("AttackCost", 0);

                // Ids must be unique. A repeated id makes Dictionary.Add throw, and so do two
                // objects that both lack "_id", since both fall back to the same empty id.
                unitTypes.Add(unitType.id, unitType);
            }
	        
            var result = new Games.Heroes.Core.Data.Static.StaticGameData();
            result.unitTypes = unitTypes;
	        
            return result;
		}
	}
}
