using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace Hop.Tests.Jobs
{
	// J12 the HexTest scene, J13 the PhotonTest scene.
	[Collection("Jobs")]
	public class TestSceneJobTests
	{
		// HexMap.OnCellClick: every cell black (alpha 0.5) with its "{x,z}", the clicked cell red, then the path
		// from it to (4,5) blue, numbered from 0; the clicked cell is the path's first, so it ends blue with 0.
		[Fact]
		public void J12_ClickingACellShowsItsPathTo45()
		{
			// The HexTest scene needs no server.
			using (var player = HopProcess.Player("HexTest"))
			{
				// "Cell 4 2" alone names the cell's label on the Canvas (the newest match), which the raycast does not hit.
				player.Send("click \"HexMap/Cell 4 2\"");
				player.WaitFor("Click on cell Cell 4 2", 30);

				// Path cells mapped to the number their label shows.
				var path = new Dictionary<string, string> {{"4 2", "0"}, {"5 3", "1"}, {"4 4", "2"}, {"4 5", "3"}};
				var colours = Regex.Matches(player.Screen("world"), @"HexMap/Cell (\d \d)/Marker \(.*\) (RGBA\(.*\))");
				var labels = Regex.Matches(player.Screen(), "Canvas/Cell (\\d) (\\d) \"(.*)\"");
				// 8 × 7 = 56 cells, each with one marker and one label.
				Assert.Equal(56, colours.Count);
				Assert.Equal(56, labels.Count);
				foreach (Match m in colours)
				{
					string expected = path.ContainsKey(m.Groups[1].Value) ? "RGBA(0.000, 0.000, 1.000, 0.500)" : "RGBA(0.000, 0.000, 0.000, 0.500)";
					// The cell is put in front of both sides so that a failure names the cell.
					Assert.Equal(m.Groups[1].Value + " " + expected, m.Groups[1].Value + " " + m.Groups[2].Value);
				}
				foreach (Match m in labels)
				{
					string cell = m.Groups[1].Value + " " + m.Groups[2].Value;
					// Cells off the path keep their "{x,z}" label.
					string expected = path.ContainsKey(cell) ? path[cell] : "{" + m.Groups[1].Value + "," + m.Groups[2].Value + "}";
					Assert.Equal(cell + " " + expected, cell + " " + m.Groups[3].Value);
				}
			}
		}

		[Fact]
		public void J13_PhotonTestEchoesAndBroadcastsHola()
		{
			// The PhotonTest scene connects on 4530, not the default port.
			using (HopProcess.Server(4530))
			using (var player = HopProcess.Player("PhotonTest"))
			{
				player.WaitFor("result = [DerivedClass str1=1 str2=2]", 30);
				player.WaitFor("Connected!", 30);

				player.Send("key Return");
				player.WaitFor("Response: 1", 30);
				player.WaitFor("hola!", 30);
				player.WaitFor("Chat: hola!", 30);
			}
		}
	}
}
