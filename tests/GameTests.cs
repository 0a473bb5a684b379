/*
 * Exercises the game through the shared GameSession, whose Run calls a step once per presented
 * frame on the game's own thread. Some tests press real keys through xdotool and wait for scenes
 * to change. Others build a Match and call Map.Update themselves inside one step, so a whole
 * stretch of play runs within a single frame. Scene and CHARASELE.players outlive each test, and
 * the scene-driving tests end back on CharaSele, where the next WaitForScene<CharaSele> expects
 * the game.
 */
using System;
using System.Linq;
using System.Reflection;
using MFiY;
using MFiY.AIPlayer;
using MFiY.GObjects;
using MFiY.Resources;
using MFiY.Scenes;
using Rentanix.GameSDK.DirectInput;
using Rentanix.GameSDK.GSystem;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The game's jobs, in the running game.
	/// </summary>
	[Collection("Game")]
	public class GameTests
	{
		private GameSession game;

		public GameTests(GameSession game)
		{
			this.game = game;
		}

		/// <summary>
		/// Update is empty, so the Direction, Spel, Shot and Clear values a test sets are what the
		/// player reads on each Map.Update until the test changes them.
		/// </summary>
		private class ScriptedInput : Input
		{
			public override void Update()
			{
			}
		}

		/// <summary>
		/// The step ends on the first frame whose current scene is a T, which is frame 0 if it
		/// already is one; otherwise Run throws TimeoutException after 60 seconds.
		/// </summary>
		private void WaitForScene<T>()
		{
			game.Run(frame => GSDK.SceneController.CurrentScene is T);
		}

		[Fact]
		public void HeldKeyIsPushedForOneUpdateAndPressedWhileHeld()
		{
			// Holds button 1's state once a frame, for frames 0 to 20, so 21 entries while Down is
			// held.
			var seen = new System.Collections.Generic.List<ButtonState>();
			// The keys are sent inside the game loop, so that no update can see them before the step starts.
			game.Run(frame =>
			{
				if (frame == 0)
				{
					GameSession.Xdotool("search --name ^GameSession$ windowfocus");
					GameSession.Xdotool("keydown Down");
				}
				seen.Add(GSDK.DInput.ButtonsState[1]);
				return frame == 20;
			});
			// A second step releases the key on its frame 0 and lets 11 frames pass, so the last
			// assertion sees the state after the release.
			game.Run(frame => { if (frame == 0) GameSession.Xdotool("keyup Down"); return frame == 10; });
			// Pushed is set only on the update where the key went down, so exactly one of the 21
			// entries has it, while Pressed lasts to the end.
			Assert.Equal(1, seen.Count(s => s.Pushed));
			Assert.True(seen.Last().Pressed);
			Assert.False(GSDK.DInput.ButtonsState[1].Pressed);
		}

		/// <summary>
		/// Records Initialize, Internal and Release with the scene's name in a shared list; Draw is
		/// not logged, so the log shows only their order.
		/// </summary>
		private class LoggingScene : Scene
		{
			private string name;
			private System.Collections.Generic.List<string> log;

			public LoggingScene(string name, System.Collections.Generic.List<string> log)
			{
				this.name = name;
				this.log = log;
			}

			public override void Initialize() { log.Add(name + ".Initialize"); }
			public override void Internal() { log.Add(name + ".Internal"); }
			public override void Draw() { }
			protected override void Release() { log.Add(name + ".Release"); }
		}

		[Fact]
		public void SceneChangeInitializesTheNextSceneAndDisposesTheLeftOneOnlyWhenAsked()
		{
			var log = new System.Collections.Generic.List<string>();
			var a = new LoggingScene("A", log);
			// Frame 0 enters A, frame 1 leaves A for B without disposing A, and frame 2 leaves B
			// for a new CharaSele with disposal, which also restores the scene the other tests
			// expect.
			game.Run(frame =>
			{
				if (frame == 0) GSDK.SceneController.ChangeScene(a, false);
				if (frame == 1) GSDK.SceneController.ChangeScene(new LoggingScene("B", log), false);
				if (frame == 2) GSDK.SceneController.ChangeScene(new CharaSele(), true);
				return frame == 3;
			});
			// Each scene is initialized before its first Internal, and only B, left with true, is
			// released.
			Assert.Equal(new[] { "A.Initialize", "A.Internal", "B.Initialize", "B.Internal", "B.Release" }, log);
			Assert.False(a.Disposed);
		}

		[Fact]
		public void CharacterSelectThenHelpThenMatchAndEscapeBack()
		{
			WaitForScene<CharaSele>();
			// By the session's key config, z is player 1's Spel, Right player 1's Right and comma
			// player 2's Spel; each press is held 150 ms and followed by a 150 ms pause, so
			// several frames see it.
			GameSession.Press("z");
			GameSession.Press("Right");
			GameSession.Press("z");
			GameSession.Press("comma");
			GameSession.Press("z");
			Assert.IsType<CharaSele>(GSDK.SceneController.CurrentScene);
			GameSession.Press("comma");
			GameSession.Press("z");
			WaitForScene<Help>();
			Assert.Equal("Nelly", CHARASELE.players[0].Name);
			Assert.Equal("Maya", CHARASELE.players[1].Name);
			Assert.Null(CHARASELE.players[2]);
			game.Run(frame => frame == 20);
			GameSession.Press("z");
			WaitForScene<Scene1>();
			GameSession.Press("Escape");
			WaitForScene<CharaSele>();
		}

		[Fact]
		public void TwoPlayerMatchEndsOnTimeAndResultReturnsToCharacterSelect()
		{
			WaitForScene<CharaSele>();
			Map map = null;
			game.Run(frame =>
			{
				// The static seats are set before Scene1 is created, and both scene changes happen
				// in one step.
				CHARASELE.players = new GOPlayer[] { new GOPlayer(new UserInput(0), PlayerChara.Maya, 0),
					new GOPlayer(new UserInput(8), PlayerChara.Juno, 1), null, null };
				GSDK.SceneController.ChangeScene(new Help(), false);
				GSDK.SceneController.ChangeScene(new Scene1(), true);
				return true;
			});
			game.Run(frame =>
			{
				// The map is a private field of Scene1, read by reflection from the current scene.
				map = (Map)typeof(Scene1).GetField("map", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GSDK.SceneController.CurrentScene);
				// A circle begun and left fades out, drawn with an ever shorter gauge, before the end.
				map.GameTimer = 150;
				map[10, 5].PostMessage(Message.Spel, 0);
				return true;
			});
			WaitForScene<Scene2>();
			Assert.True(map.GAMEEND);
			game.Run(frame => frame == 310);
			GameSession.Press("z");
			WaitForScene<CharaSele>();
		}

		/// <summary>
		/// A two-player match made as CharaSele makes its players, on the open field (the walls are
		/// random), driven by the players' inputs.
		/// </summary>
		private class Match
		{
			public ScriptedInput Input1 = new ScriptedInput { Direction = -1 }, Input2 = new ScriptedInput { Direction = -1 };
			public GOPlayer P1, P2;
			public Map Map;

			public Match()
			{
				P1 = new GOPlayer(Input1, PlayerChara.Maya, 0);
				P2 = new GOPlayer(Input2, PlayerChara.Nelly, 1);
				Map = new Map(new GOPlayer[] { P1, P2, null, null });
				Map.bgm.Stop();
				// Removes every wall object on the 20 by 12 grid and clears its cell, so a test
				// can place players on any cell.
				for (int y = 0; y < 12; y++)
				{
					for (int x = 0; x < 20; x++)
					{
						if (Map.wall2D[x, y] != null) Map.RemoveObject(Map.wall2D[x, y]);
						Map.wall2D[x, y] = null;
					}
				}
			}

			/// <summary>
			/// Cells are 32 pixels, so cell (5, 5) puts the player at (160, 160); Spel is held for
			/// exactly one Map.Update per time and then cleared on both inputs.
			/// </summary>
			public void Cast(GOPlayer player, int x, int y, int times)
			{
				player.X = x * 32;
				player.Y = y * 32;
				for (int i = 0; i < times; i++)
				{
					(player == P1 ? Input1 : Input2).Spel = true;
					Map.Update();
					Input1.Spel = Input2.Spel = false;
				}
			}

			public void Shoot(ScriptedInput input, int times)
			{
				for (int i = 0; i < times; i++)
				{
					input.Shot = true;
					Map.Update();
					input.Shot = false;
				}
			}
		}

		[Fact]
		public void CastingFinishesACircleAndClearRemovesIt()
		{
			game.Run(frame =>
			{
				var m = new Match();
				GOPlayer p1 = m.P1, p2 = m.P2;
				Map map = m.Map;
				int cx = 5, cy = 5;
				// Two updates with Spel leave the cell MakingCircle with no score; the third
				// completes it and gives its owner 10.
				m.Cast(p1, cx, cy, 2);
				Assert.Equal(CellState.MakingCircle, map[cx, cy].State);
				Assert.Equal(0, p1.Score);
				m.Cast(p1, cx, cy, 1);
				Assert.Equal(CellState.CompleteCircle, map[cx, cy].State);
				Assert.Equal(10, p1.Score);

				// What an AI player is told: the circle's owner, and no player in an empty seat.
				var env = new GameEnvironmentInfo(map);
				Assert.True(env.GetMapInfo()[cx, cy].Owner.Equals(env.GetPlayers()[0]));
				Assert.False(env.GetPlayers()[0].Equals(env.GetPlayers()[2]));

				// Another player's Clear does nothing; the owner's removes the circle and its score.
				p2.X = p1.X; p2.Y = p1.Y;
				m.Input2.Clear = true;
				map.Update();
				m.Input2.Clear = false;
				Assert.Equal(CellState.CompleteCircle, map[cx, cy].State);
				m.Input1.Clear = true;
				map.Update();
				Assert.Equal(CellState.None, map[cx, cy].State);
				Assert.Null(map[cx, cy].Owner);
				Assert.Null(env.GetMapInfo()[cx, cy].Owner);
				Assert.Equal(0, p1.Score);
				return true;
			});
		}

		[Fact]
		public void PlusOfCirclesRaisesATowerThatBulletsBreak()
		{
			game.Run(frame =>
			{
				var m = new Match();
				GOPlayer p1 = m.P1, p2 = m.P2;
				Map map = m.Map;
				int cx = 5, cy = 5;
				// The centre and then its right, down, left and up neighbours; three casts
				// complete each circle.
				int[] dx = { 0, 1, 0, -1, 0 }, dy = { 0, 0, 1, 0, -1 };
				for (int i = 0; i < 5; i++)
				{
					Assert.Null(map.tower2D[cx, cy]);
					m.Cast(p1, cx + dx[i], cy + dy[i], 3);
				}
				// Both players stand off the plus, on the top-left cell and the left cell of row
				// 11, for the update that raises the tower.
				p1.X = 0; p1.Y = 0;
				p2.X = 0; p2.Y = 352;
				map.Update();
				Assert.NotNull(map.tower2D[cx, cy]);
				Assert.Equal(CellState.LockedCircle, map[cx, cy].State);
				// Five circles at 10 each plus 200 for the tower: 250.
				Assert.Equal(5 * 10 + 200, p1.Score);

				// Player 2 fires at it from the right: 50 a hit, broken at 0 and -200 to its owner.
				p2.X = cx * 32 + 40; p2.Y = cy * 32;
				p2.Direction = 2;
				// Nineteen hits of 50 leave a gauge of 50, so the tower started at 1000 and the
				// twentieth hit brings it to 0.
				m.Shoot(m.Input2, 19);
				map.Update();
				Assert.Equal(50, map.tower2D[cx, cy].Gauge);
				m.Shoot(m.Input2, 1);
				map.Update();
				Assert.Null(map.tower2D[cx, cy]);
				// Breaking the tower takes 200 from its owner, 250 - 200 = 50, while the
				// neighbouring circles stay complete.
				Assert.Equal(50, p1.Score);
				Assert.Equal(CellState.CompleteCircle, map[cx + 1, cy].State);
				return true;
			});
		}

		[Fact]
		public void BulletDamagesAnotherPlayerWhoIsThenLocked()
		{
			game.Run(frame =>
			{
				var m = new Match();
				GOPlayer p1 = m.P1, p2 = m.P2;
				Map map = m.Map;
				int cx = 5, cy = 5;
				p1.X = cx * 32; p1.Y = cy * 32;
				p2.X = cx * 32 + 48; p2.Y = cy * 32;
				p1.Direction = 3;
				m.Shoot(m.Input1, 1);
				for (int i = 0; i < 5; i++) map.Update();
				Assert.Equal(1, p2.Score);

				// Locked: player 2 neither moves nor acts for its first 120 frames.
				m.Input2.Direction = 0;
				int y = p2.Y;
				// Counting from the shot, the checks come after 106 and 136 updates, on either
				// side of 120 frames, so Y stays put first and then changes with Direction 0.
				for (int i = 0; i < 100; i++) map.Update();
				Assert.Equal(y, p2.Y);
				for (int i = 0; i < 30; i++) map.Update();
				Assert.NotEqual(y, p2.Y);
				return true;
			});
		}

		[Fact]
		public void ResultShowsTheTopScoreOrADraw()
		{
			game.Run(frame =>
			{
				var p1 = new GOPlayer(new ScriptedInput(), PlayerChara.Maya, 0) { Score = 5 };
				var p3 = new GOPlayer(new ScriptedInput(), PlayerChara.Kaya, 2) { Score = 20 };
				FieldInfo draw = typeof(Scene2).GetField("draw", BindingFlags.NonPublic | BindingFlags.Instance);
				var players = new GOPlayer[] { p1, null, p3, null };
				Assert.False((bool)draw.GetValue(new Scene2(players)));
				// Scene2 sorts the array it is given in place, top score first and empty seats
				// last: [p1, null, p3, null] becomes [p3, p1, null, null].
				Assert.Equal(new[] { p3, p1, null, null }, players);
				p1.Score = 20;
				// Two players tied on the top score of 20 set the private draw flag, whichever
				// seats they sit in.
				Assert.True((bool)draw.GetValue(new Scene2(new GOPlayer[] { null, p1, null, p3 })));
				return true;
			});
		}
	}
}
