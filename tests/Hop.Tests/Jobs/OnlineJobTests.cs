/*
 * Drives game clients through HopProcess against a started server by sending text commands such as
 * click, drag, until and quit, then asserting on the client's screen dump and on the server and
 * client output. Until is where each test waits: it blocks until the awaited text appears, so
 * later steps see the state after the earlier commands. The helpers count placed units, find a
 * highlighted move cell, play one Duel turn, and surrender back to the home screen. The tests
 * cover PvE and PvP for both game types, leaving the queue, rejoining after quitting, and the home
 * screen refusing to start a battle.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Hop.Tests.Jobs
{
	// J5–J10: online battles through the lobby and battle servers.
	[Collection("Jobs")]
	public class OnlineJobTests
	{
		// runs the player until its screen shows the text (no quotes in it) and returns that screen; the player's commands so far are done
		private static string Until(HopProcess player, string text, int seconds = 10)
		{
			// The text is wrapped in plain double quotes and is not escaped, so a quote inside it
			// would end the argument early.
			player.Send("until \"" + text + "\" " + seconds);
			string screen = player.Screen();
			// The timeout check runs before Contains so that a failure names the awaited text
			// rather than reporting a bare missing substring.
			Assert.False(screen.Contains("until: timeout"), "until timed out: " + text);
			Assert.Contains(text, screen);
			return screen;
		}

		// a Heroes unit placed on the map shows its UnitUI
		private static int UnitsOnMap(string screen)
		{
			// Each placed unit adds one Health line to the dump. For example, one unit of hers
			// plus two AI units gives 3.
			return Regex.Matches(screen, "UnitUI\\(Clone\\)/Health").Count;
		}

		// a Duel cell of the player's own field lit for the move (CellHighlightMode.AvailableToMove)
		private static string MoveCell(HopProcess player, string field)
		{
			// Reads the world dump and takes the first cell under the field whose colour starts
			// with RGBA(0.000, 0.250, 0.000. Only one digit is captured, so only cells 0 to 9 can
			// match. A line "FieldA/3 (...) RGBA(0.000, 0.250, 0.000, ..." gives "FieldA/3".
			var match = Regex.Match(player.Screen("world"), field + "/(\\d) \\([^)]*\\) RGBA\\(0\\.000, 0\\.250, 0\\.000");
			Assert.True(match.Success, "no cell to move to on " + field);
			return field + "/" + match.Groups[1].Value;
		}

		// a Duel turn: attack a cell of the enemy field, then move on the own field
		private static void DuelTurn(HopProcess player, string enemyField, string ownField)
		{
			// The attack always targets cell 4 of the enemy field. The Until that follows makes
			// MoveCell read the highlighting after this click has been handled.
			player.Send("click " + enemyField + "/4");
			Until(player, "Сдаться");
			player.Send("click " + MoveCell(player, ownField));
		}

		private static void SurrenderAndGoHome(HopProcess player, string winner)
		{
			player.Send("click SurrenderButton");
			// Until returns the end-of-battle screen, and that screen must name the winner as
			// "<winner> win".
			Assert.Contains(winner + " win", Until(player, "Битва завершена"));
			player.Send("click OkButton");
			// Seeing the welcome caption confirms that OK led back to the home screen.
			Assert.Contains("SubCaption \"Welcome, ", Until(player, "Welcome, "));
		}

		[Fact]
		public void J5_HeroesPveIsPlayedAgainstTheBattleServersAI()
		{
			using (var server = HopProcess.Server())
			using (var alice = HopProcess.LoggedIn("alice", "alice1"))
			{
				alice.Send("click Panel/Battles/Pve");
				Until(alice, "EndTurnButton");
				alice.Send("drag UnitCardM(Clone) \"Cell 0 3\"");
				Until(alice, "SceneUI/UnitUI");
				Until(alice, "EndTurnButton");
				alice.Send("click EndTurnButton");
				// Waiting for Round 2 before EndTurnButton means the screen checked below was
				// taken after the round changed.
				Until(alice, "Round 2");
				string screen = Until(alice, "EndTurnButton");
				Assert.Contains("PlayerBName \"AI\"", screen);
				Assert.Equal(3, UnitsOnMap(screen)); // hers and the two the AI placed
				// The server log line records the battle id and the game type created for this
				// user.
				Assert.Contains("battle battle1 heroes made for alice", server.output);

				SurrenderAndGoHome(alice, "AI");
			}
		}

		[Fact]
		public void J6_HeroesPvpMatchesTwoUsersWhoSeeEachOthersTurns()
		{
			using (HopProcess.Server())
			using (var alice = HopProcess.LoggedIn("alice", "alice1"))
			using (var bob = HopProcess.LoggedIn("bob", "bob1"))
			{
				alice.Send("click Panel/Battles/Pvp");
				// She must already be searching before bob clicks, which makes her the player who
				// waited first.
				Until(alice, "Поиск оппонента");
				bob.Send("click Panel/Battles/Pvp");

				// alice waited first: she is player 1 and places on column 0
				Until(alice, "EndTurnButton", 15);
				alice.Send("drag UnitCardM(Clone) \"Cell 0 3\"");
				Until(alice, "SceneUI/UnitUI");
				Until(alice, "EndTurnButton");
				alice.Send("click EndTurnButton");

				// Bob's screen is read after alice ended her turn, so it must show her one unit
				// and both names.
				string screen = Until(bob, "EndTurnButton", 15);
				Assert.Contains("PlayerAName \"Alice\"", screen);
				Assert.Contains("PlayerBName \"Bob\"", screen);
				Assert.Equal(1, UnitsOnMap(screen));

				bob.Send("drag UnitCardM(Clone) \"Cell 7 3\"");
				Until(bob, "SurrenderButton");
				bob.Send("click SurrenderButton");
				// Bob surrendered, so both clients must show alice winning with both placed units,
				// 2.
				foreach (var player in new[] { alice, bob })
				{
					screen = Until(player, "Битва завершена");
					Assert.Contains("Alice win", screen);
					Assert.Equal(2, UnitsOnMap(screen));
				}
			}
		}

		[Fact]
		public void J7_DuelPveIsPlayedAgainstTheBattleServersAI()
		{
			using (var server = HopProcess.Server())
			using (var alice = HopProcess.LoggedIn("alice", "alice1"))
			{
				alice.Send("click Duel/Battles/Pve");
				Until(alice, "Сдаться");
				DuelTurn(alice, "FieldB", "FieldA");
				// the AI answers after 2 s, then the next round is hers
				Until(alice, "Round 2");
				Assert.Contains("PlayerBName \"AI\"", Until(alice, "Сдаться"));
				Assert.Contains("battle battle1 duel made for alice", server.output);

				SurrenderAndGoHome(alice, "AI");
			}
		}

		[Fact]
		public void J8_DuelPvpCancelLeavesTheQueueThenTwoUsersPlayOneBattle()
		{
			using (var server = HopProcess.Server())
			using (var alice = HopProcess.LoggedIn("alice", "alice1"))
			using (var bob = HopProcess.LoggedIn("bob", "bob1"))
			{
				alice.Send("click Duel/Battles/Pvp");
				Until(alice, "Поиск оппонента");
				alice.Send("click CancelButton");
				// Waiting for the server to log the leave request makes sure alice is out of the
				// lobby before bob joins the queue.
				server.WaitFor("RECEIVE [LeaveRoomOpRequest opCode=22, roomId=AutoLobby", 10);

				bob.Send("click Duel/Battles/Pvp");
				Until(bob, "Поиск оппонента");
				bob.Send("wait 1");
				Assert.Contains("Поиск оппонента", bob.Screen()); // alice is no longer there to be matched

				// bob waited first: he is player 1, his field is FieldA
				alice.Send("click Duel/Battles/Pvp");
				Until(bob, "Сдаться", 15);
				DuelTurn(bob, "FieldB", "FieldA");

				string screen = Until(alice, "Сдаться", 15);
				Assert.Contains("PlayerAName \"Bob\"", screen);
				Assert.Contains("PlayerBName \"Alice\"", screen);
				// The attack action in alice's output shows that bob's attack reached the other
				// player's client.
				Assert.Contains("UnitAttackAction.Start", alice.output);

				alice.Send("click SurrenderButton");
				foreach (var player in new[] { alice, bob })
				{
					// Alice surrendered, so both clients must name bob as the winner.
					Assert.Contains("Bob win", Until(player, "Битва завершена"));
				}
			}
		}

		[Fact]
		public void J9_StartingAgainDuringABattleRejoinsItAsItStands()
		{
			using (HopProcess.Server())
			{
				using (var first = HopProcess.LoggedIn("alice", "alice1"))
				{
					first.Send("click Panel/Battles/Pve");
					Until(first, "EndTurnButton");
					first.Send("drag UnitCardM(Clone) \"Cell 0 3\"");
					Until(first, "SceneUI/UnitUI");
					Until(first, "EndTurnButton");
					// Quitting after placing a unit ends the client while the PvE battle goes on,
					// which is what the rejoin below relies on.
					first.Send("quit");
					Assert.True(first.WaitForExit(15));
				}

				using (var again = HopProcess.LoggedIn("alice", "alice1"))
				{
					// A fresh login of the same user is offered the battle still in progress.
					Assert.Contains("Caption \"Битва идет\"", Until(again, "Битва идет"));
					again.Send("click OkButton");
					string screen = Until(again, "EndTurnButton");
					// The rejoined battle is as she left it: one unit on the map, 1 in the place
					// quote panel, and no Лучник on the screen.
					Assert.Equal(1, UnitsOnMap(screen));
					Assert.Contains("PlaceQuotePanel/Value \"1\"", screen);
					Assert.DoesNotContain("Лучник", screen);

					again.Send("click EndTurnButton");
					Until(again, "Round 2");
					// Ending the turn lets the AI place its two units, giving 3 as in J5.
					Assert.Equal(3, UnitsOnMap(Until(again, "EndTurnButton")));
				}
			}
		}

		[Fact]
		public void J9_RejoiningABattleThatEndedMeanwhileSaysSoAndGoesHome()
		{
			using (HopProcess.Server())
			using (var bob = HopProcess.LoggedIn("bob", "bob1"))
			{
				// bob waited first: the first turn is his
				bob.Send("click Duel/Battles/Pvp");
				Until(bob, "Поиск оппонента");
				using (var first = HopProcess.LoggedIn("alice", "alice1"))
				{
					first.Send("click Duel/Battles/Pvp");
					// Bob's surrender button proves the match started before alice's client quits.
					Until(bob, "Сдаться", 15);
					first.Send("quit");
					Assert.True(first.WaitForExit(15));
				}

				using (var again = HopProcess.LoggedIn("alice", "alice1"))
				{
					// The rejoin offer is waiting while bob surrenders, so by the time she accepts
					// it the battle is over.
					Until(again, "Битва идет");
					Until(bob, "Сдаться");
					bob.Send("click SurrenderButton");
					Until(bob, "Битва завершена");

					again.Send("click OkButton");
					// Accepting an ended battle shows a connection error, and its OK leads back
					// home.
					Until(again, "Ошибка подключения к битве");
					again.Send("click OkButton");
					Until(again, "Welcome, ");
				}
			}
		}

		[Fact]
		public void J10_HomeRefusesABattleWhileASearchWaitsAndWithoutTheServer()
		{
			using (var server = HopProcess.Server())
			using (var alice = HopProcess.LoggedIn("alice", "alice1"))
			{
				// the player stand-in clicks a Home button by its path, under the search window
				alice.Send("click Panel/Battles/Pvp");
				Until(alice, "Поиск оппонента");
				// A PvE launch clicked while the PvP search is running must be refused with the
				// already-running message.
				alice.Send("click Duel/Battles/Pve");
				Assert.Contains("Description \"Уже есть запущенная битва\"", Until(alice, "Уже есть запущенная битва"));
				alice.Send("click OkButton");
				alice.Send("click CancelButton");

				// Disposing the server takes it down. Waiting for the lobby's Disconnect status
				// means the next click happens once the client knows it is offline.
				server.Dispose();
				alice.WaitFor("[HopLobby]OnStatusChanged: Disconnect", 10);
				alice.Send("click Panel/Battles/Pve");
				Assert.Contains("Description \"Нет подключения к серверу\"", Until(alice, "Нет подключения к серверу"));
			}
		}
	}
}
