/*
 * Checks that StaticGameDataJsonParser turns a JSON array of unit objects into StaticGameData
 * keyed by each object's _id, and that text which is not a JSON array parses to null.
 */
using Games.Heroes.Core;
using Games.Heroes.Core.Data.Static;
using Xunit;

namespace Hop.Tests
{
    public class StaticGameDataJsonParserTests
    {
        [Fact]
        public void EachObjectOfTheArrayBecomesAUnitTypeUnderItsId()
        {
            const string json = @"[
                { ""_id"": ""knight"", ""ScreenName"": ""Knight"", ""DamagePower"": 4, ""Health"": 10.5,
                  ""AttackRange"": 1, ""ActionPoints"": 3, ""MoveCost"": 1, ""AttackCost"": 2 },
                { ""_id"": ""archer"", ""ScreenName"": ""Archer"", ""DamagePower"": 3, ""Health"": 6, ""AttackRange"": 3 }
            ]";

            var data = Assert.IsType<StaticGameData>(new StaticGameDataJsonParser().Parse(json));

            // The keys keep the order of the objects in the array.
            Assert.Equal(new[] { "knight", "archer" }, data.unitTypes.Keys);
            var knight = data.GetUnitType("knight");
            Assert.Equal("knight", knight.id);
            Assert.Equal("Knight", knight.screenName);
            Assert.Equal(4, knight.damagePower);
            // Health may be fractional, so it is compared as the float 10.5.
            Assert.Equal(10.5f, knight.health);
            Assert.Equal(1, knight.attackRange);
            Assert.Equal(3, knight.actionPoints);
            Assert.Equal(1, knight.moveCost);
            Assert.Equal(2, knight.attackCost);
            var archer = data.GetUnitType("archer");
            Assert.Equal(3, archer.attackRange);
            // Fields missing from the archer object come back as 0.
            Assert.Equal(0, archer.actionPoints);
            Assert.Equal(0, archer.moveCost);
        }

        /// <summary>
        /// Both bad inputs give null: text that is not JSON at all, and a single object that is not
        /// inside an array.
        /// </summary>
        [Theory]
        [InlineData("this is not json")]
        [InlineData(@"{ ""_id"": ""knight"" }")]
        public void TextThatIsNoJsonArrayGivesNull(string text)
        {
            Assert.Null(new StaticGameDataJsonParser().Parse(text));
        }
    }
}
