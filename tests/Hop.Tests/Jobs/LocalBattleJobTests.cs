using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Hop.Tests.Jobs
{
	// J3 Heroes and J4 Duel local battles against the AI.
	[Collection("Jobs")]
	public class LocalBattleJobTests
	{
		// The position the "world" command prints for an object.
		private static string Position(string world, string path)
		{
			// The first "(...)" after the path. It is empty when the path is not printed.
			return Regex.Match(world, Regex.Escape(path) + " (\\([^)]*\\))").Groups[1].Value;
		}

		[Fact]
		public void J3_HeroesLocalBattle()
		{
			using (HopProcess.Server())
			using (var player = HopProcess.LoggedIn("alice", "alice1"))
			{
				player.Send("click Panel/Battles/LocalPve");
				player.Send("until PocketUnitsPanel");
				Assert.Contains("RoundNum \"Round 1\"", player.Screen());

				// Defend with no unit selected does nothing
				player.Send("click UnitDefendButton");

				// a pocket card dragged onto the edge column places its unit
				player.Send("drag ItemContainer/UnitCardM(Clone) \"Cell 0 3\"");
				// Lets the placement appear before the screen is read.
				player.Send("wait 1");
				string screen = player.Screen();
				// Alice's army has three units, so two cards remain after one placement.
				Assert.Equal(2, Regex.Matches(screen, "ItemContainer/UnitCardM\\(Clone\\)/TypeName").Count);
				// Health 10 is the archer's, the unit later found on Cell 1 3.
				Assert.Contains("SceneUI/UnitUI(Clone)/Health/Value \"10\"", screen);
				Assert.DoesNotContain("Exception", player.output);

				// the second placement ends the user's placements; the AI places on column 7
				player.Send("drag ItemContainer/UnitCardM(Clone) \"Cell 0 2\"");
				player.Send("until \"Round 2\" 20");
				player.Send("until SurrenderButton 20");
				string world = player.Screen("world");
				// The x coordinate of each column-7 cell, matched against each unit's x.
				var column7 = Regex.Matches(world, "MapView/Cell 7 \\d \\(([^,]*),").Select(m => m.Groups[1].Value).ToList();
				var units = Regex.Matches(world, "UnitViewManager/\\w+ \\d+ \\(([^,]*),").Select(m => m.Groups[1].Value).ToList();
				// Her two units and the AI's two.
				Assert.Equal(4, units.Count);
				// Both of the AI's units stand on column 7.
				Assert.Equal(2, units.Count(column7.Contains));

				// the selected unit clicked again is deselected; selected once more, the player's controls are back
				player.Send("click \"Cell 0 3\"");
				player.Send("click \"Cell 0 3\"");
				Assert.Contains("EndTurnButton", player.Screen());

				// the selected unit (the archer) moves to a cell in reach; the next one defends; end turn
				player.Send("click \"Cell 1 3\"");
				player.Send("wait 1");
				world = player.Screen("world");
				// Moved means the unit now has the cell's position.
				Assert.Equal(Position(world, "MapView/Cell 1 3"), Position(world, "UnitViewManager/Archer 1"));
				player.Send("click UnitDefendButton");
				player.Send("wait 1");
				player.Send("until EndTurnButton 10");
				player.Send("click EndTurnButton");
				player.Send("until \"Round 3\" 20");
				player.Send("until SurrenderButton 20");
				Assert.Contains("RoundNum \"Round 3\"", player.Screen());

				player.Send("click SurrenderButton");
				player.Send("until \"Битва завершена\"");
				screen = player.Screen();
				Assert.Contains("AI win", screen);
				// "Урона нанесено" must appear exactly twice on the result screen.
				Assert.Equal(2, Regex.Matches(screen, "Урона нанесено").Count);

				player.Send("click OkButton");
				player.Send("until Welcome");
				Assert.Contains("Welcome, Alice", player.Screen());
			}
		}
		private static int Hearts(string screen, string panel)
		{
			// Counts the full hearts of one panel. Each side starts with three.
			return Regex.Matches(screen, panel + "/Health\\(Clone\\)/Full \"♥\"").Count;
		}

		[Fact]
		public void J4_DuelLocalBattle()
		{
			using (HopProcess.Server())
			using (var player = HopProcess.LoggedIn("alice", "alice1"))
			{
				player.Send("click Duel/Battles/LocalPve");
				player.Send("until SurrenderButton");
				string screen = player.Screen();
				Assert.Equal(3, Hearts(screen, "PlayerAHealthPanel"));
				Assert.Equal(3, Hearts(screen, "PlayerBHealthPanel"));

				// attack a cell of the enemy field, then move to a cell the map offers (the own cell or a neighbour)
				player.Send("click FieldB/4");
				string moveCell = "";
				// Polls for up to about 10 s (20 × 0.5 s) until a FieldA cell shows the move
				// highlight.
				for (int i = 0; i < 20 && moveCell == ""; i++)
				{
					player.Send("wait 0.5");
					moveCell = Regex.Match(player.Screen("world"), "(FieldA/\\d) \\S+ \\S+ \\S+ RGBA\\(0\\.000, 0\\.250").Groups[1].Value;
				}
				Assert.NotEqual("", moveCell);
				player.Send("click " + moveCell);

				// the AI answers after 2 s; the hearts follow the hits the log reports
				player.Send("wait 1");
				player.Send("until SurrenderButton 10");
				screen = player.Screen();
				// The first Start line is her attack on FieldB, the second the AI's answer. A hit
				// removes one heart.
				var hits = Regex.Matches(player.output, "UnitAttackAction.Start (True|False)").Select(m => m.Groups[1].Value == "True").ToList();
				Assert.Equal(2, hits.Count);
				Assert.Equal(hits[0] ? 2 : 3, Hearts(screen, "PlayerBHealthPanel"));
				Assert.Equal(hits[1] ? 2 : 3, Hearts(screen, "PlayerAHealthPanel"));

				player.Send("click SurrenderButton");
				player.Send("until \"AI win\"");
				Assert.Contains("Description \"AI win\"", player.Screen());
				player.Send("click OkButton");
				player.Send("until Welcome");
				Assert.Contains("Welcome, Alice", player.Screen());
			}
		}
	}
}
