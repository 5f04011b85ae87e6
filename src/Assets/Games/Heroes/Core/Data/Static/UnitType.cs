/*
 * Plain record of one unit type's combat stats. The JSON parser fills it, and the simulation reads
 * it for movement, attack range and damage. MakeClone copies all eight fields into a new instance,
 * and ToString prints them in a fixed order for logging.
 */
namespace Games.Heroes.Core.Data.Static
{
    public class UnitType
    {
        public string id;

        public float health;

        public float damagePower;

        public int attackRange;

        public string screenName;

        public int actionPoints;

        public int moveCost;

        public int attackCost;

        public UnitType MakeClone()
        {
            return new UnitType
            {
                id = id,
                screenName = screenName,
                health = health,
                damagePower = damagePower,
                attackRange = attackRange,
                actionPoints = actionPoints,
                moveCost = moveCost,
                attackCost = attackCost,
            };
        }

        public override string ToString()
        {
            // Placeholders 0 to 7 follow the argument order below.
            return string.Format("[UnitType id={0} screenName={1} health={2} damagePower={3} attackRange={4}" +
                                 " actionPoints={5} moveCost={6} attackCost={7}]",
                id, screenName, health, damagePower, attackRange, actionPoints, moveCost, attackCost);
        }
    }
}
