/*
 * Starts the server and a client through HopProcess and checks login with missing and wrong
 * credentials, the home screen's army cards, and closing the top window with Escape, asserting on
 * the screen dump and the client output.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Hop.Tests.Jobs
{
	// J1 start and log in, J2 home shows the current army, J11 back key.
	[Collection("Jobs")]
	public class StartJobTests
	{
		[Fact]
		public void J1_LoginShowsWelcome()
		{
			using (HopProcess.Server())
			using (var player = HopProcess.LoggedIn("alice", "alice1"))
			{
				Assert.Contains("SubCaption \"Welcome, Alice\"", player.Screen());
			}
		}

		[Fact]
		public void J1_EmptyUserIdSendsNothingAndWrongPasswordDoesNotLogIn()
		{
			using (HopProcess.Server())
			using (var player = HopProcess.Player("Hop"))
			{
				// The plain Player process is not logged in, so the test waits up to 30 s for the
				// login button itself before clicking it with no user id.
				player.Send("until LoginButton 30");
				player.Send("click LoginPanel/LoginButton");
				player.Send("wait 1");
				Assert.Contains("LoginPanel/LoginButton", player.Screen());
				// LoginOpRequest never appearing in the output shows the empty id stopped the
				// request before it was sent.
				Assert.DoesNotContain("LoginOpRequest", player.output);

				player.Login("alice", "wrong");
				player.WaitFor("Login failed", 30);
				// The extra second after the failure message gives the screen time to show a
				// welcome if a login had happened anyway.
				player.Send("wait 1");
				Assert.DoesNotContain("Welcome", player.Screen());
			}
		}

		[Fact]
		public void J2_HomeShowsOneCardPerUnitOfTheCurrentArmy()
		{
			using (HopProcess.Server())
			using (var player = HopProcess.LoggedIn("alice", "alice1"))
			{
				string screen = player.Screen();
				// Three cards are expected, and each pattern ties a unit name to its damage and
				// health in the order the dump lists them.
				Assert.Equal(3, Regex.Matches(screen, "UnitCardM\\(Clone\\)/TypeName").Count);
				Assert.Matches("TypeName \"Рыцарь\"\\s+\\S+Damage/Value \"5\"\\s+\\S+Health/Value \"20\"", screen);
				Assert.Matches("TypeName \"Мечник\"\\s+\\S+Damage/Value \"4\"\\s+\\S+Health/Value \"15\"", screen);
				Assert.Matches("TypeName \"Лучник\"\\s+\\S+Damage/Value \"3\"\\s+\\S+Health/Value \"10\"", screen);
			}
		}

		[Fact]
		public void J11_EscapeClosesTheTopWindow()
		{
			using (HopProcess.Server())
			using (var player = HopProcess.LoggedIn("carol", "carol1"))
			{
				player.Send("click Panel/Battles/LocalPve");
				// The window this click opens for this user becomes the top window, the one Escape
				// must close.
				player.Send("until \"Нет армий\" 10");
				Assert.Contains("Caption \"Нет армий\"", player.Screen());

				player.Send("key Escape");
				player.Send("wait 0.5");
				string screen = player.Screen();
				Assert.DoesNotContain("Нет армий", screen);
				Assert.Contains("Welcome, Carol", screen);
			}
		}
	}
}
