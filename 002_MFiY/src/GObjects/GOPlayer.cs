/*
 * A player character that is driven by an Input. Each frame Update polls the input and moves the
 * player 3 pixels in the held direction, undoing the step if the player now overlaps a tower or
 * wall. It then fires a bullet or posts a Spel or Clear message to the 32-pixel map cell under the
 * player. Damage starts a 180-frame lock counter that Update and Draw share. While the counter is
 * above 60 the player cannot act and is drawn darkened. For its last 60 frames the player can move
 * again but blinks. Score changes spawn a floating GOScore effect.
 */
namespace MFiY.GObjects
{
	using System.Drawing;
	using System.Collections.Generic;
	using Rentanix.GameSDK.GSystem;
	using Rentanix.GameSDK.Direct3D;
	using MFiY.Resources;

	class GOPlayer : GObject
	{
		public int Score;
		public string Name;
		public int PlayerID;
		public Argb PlayerColor;
		public Dictionary<PlayerAction, D3DAnime[]> PlayerAnime;
		public D3DAnime[] CircleAnime;
		public D3DAnime[] TowerAnime;
		/// <summary>
		/// Set to 180 by Damage and counted down once per Update. Above 60 it freezes the player,
		/// 1–60 makes the sprite blink, and 0 is normal play.
		/// </summary>
		private int lockFrames;

		private Input input;

		public int Direction;

		public GOPlayer(Input inputContext, PlayerChara chara, int player)
		{
			this.Name = chara.ToString();
			this.input = inputContext;
			// A 20×20 hit box centred on (X, Y).
			this.HitRect = new Rectangle(-10, -10, 20, 20);
			this.PlayerAnime = Textures.LoadChara(GSDK.D3D, chara, 1);
			// Slots 0–3 pick the ID, colour and circle and tower textures. Any other value leaves
			// PlayerID at 0 and the colour and textures unset.
			switch (player)
			{
				case 0:
					PlayerID = 0;
					PlayerColor = Argb.Red;
					CircleAnime = Textures.LoadCircle(GSDK.D3D, CircleColor.Red);
					TowerAnime = Textures.LoadTower(GSDK.D3D, TowerColor.Red);
					break;
				case 1:
					PlayerID = 1;
					PlayerColor = Argb.Blue;
					CircleAnime = Textures.LoadCircle(GSDK.D3D, CircleColor.Blue);
					TowerAnime = Textures.LoadTower(GSDK.D3D, TowerColor.Blue);
					break;
				case 2:
					PlayerID = 2;
					PlayerColor = Argb.Yellow;
					CircleAnime = Textures.LoadCircle(GSDK.D3D, CircleColor.Yellow);
					TowerAnime = Textures.LoadTower(GSDK.D3D, TowerColor.Yellow);
					break;
				case 3:
					PlayerID = 3;
					PlayerColor = Argb.LightGreen;
					CircleAnime = Textures.LoadCircle(GSDK.D3D, CircleColor.Green);
					TowerAnime = Textures.LoadTower(GSDK.D3D, TowerColor.Green);
					break;
			}
		}

		/// <summary>
		/// Indexed by Direction. Direction 0 moves Y by -1, 1 moves Y by +1, 2 moves X by -1 and 3
		/// moves X by +1.
		/// </summary>
		private readonly int[] LEFTRIGHTDIR = new int[] {0, 0, -1, 1};
		private readonly int[] UPDOWNDIR = new int[] {-1, 1, 0, 0};

		public sealed override void Update()
		{
			// The input is polled every frame, even during the lock, before the lock check.
			this.input.Update();
			if (lockFrames > 0)
			{
				lockFrames--;
				// From 179 down to 61 the method returns here, so roughly 120 frames pass with no
				// movement or actions.
				if (lockFrames > 60) return;
			}
			if (this.input.Direction == -1)
			{
				// State 0 (idle) and 1 (moving) index PlayerAnime through the PlayerAction cast in
				// Draw.
				if (State != 0) State = 0;
			}
			if (this.input.Direction != -1)
			{
				if (State != 1) State = 1;
				this.Direction = this.input.Direction;
				X += LEFTRIGHTDIR[Direction] * 3;
				Y += UPDOWNDIR[Direction] * 3;

				bool blocked = false;
				// The objects are copied into a list first, so the collision test runs over a
				// snapshot of Map.Objects.
				List<GObject> objects = new List<GObject>();
				foreach (GObject obj in this.Map.Objects.Values)
				{
					objects.Add(obj);
				}
				foreach (GObject obj in objects)
				{
					if (obj != this && obj.IntersectsWith(this))
					{
						if (obj is GOTower) blocked = true;
						if (obj is GOWall) blocked = true;
					}
				}
				// A blocked step is fully reverted, so the player stays where it was, up to 3
				// pixels short of the obstacle.
				if (blocked)
				{
					X -= LEFTRIGHTDIR[Direction] * 3;
					Y -= UPDOWNDIR[Direction] * 3;
				}
			}
			if (this.input.Shot)
			{
				Sounds.Shot.Play();
				// Direction keeps its last value when no direction is held, so shots go the way
				// the player last faced. The bullet spawns 19 pixels ahead: facing right at (100,
				// 50), it starts at (119, 50).
				this.Map.AddObject(new GOBullet(this, this.Direction),
					X + LEFTRIGHTDIR[Direction] * 19, Y + UPDOWNDIR[Direction] * 19);
			}
			if (this.input.Spel)
			{
				// Adding 16 before dividing by 32 picks the cell nearest the player. For example X
				// = 47 gives cell 1 and X = 48 gives cell 2.
				int x = (X + 16) / 32, y = (Y + 16) / 32;
				Map[x, y].PostMessage(Message.Spel, PlayerID);
			}
			if (this.input.Clear)
			{
				int x = (X + 16) / 32, y = (Y + 16) / 32;
				Map[x, y].PostMessage(Message.Clear, PlayerID);
			}
		}

		public sealed override void Draw()
		{
			if (lockFrames > 60)
			{
				this.PlayerAnime[(PlayerAction)this.State][Direction][StateFrames]
					.Draw(new Point(X, Y), (int)Argb.DarkGray);
				return;
			}
			// Even counter values draw and odd ones skip, so the sprite blinks every frame during
			// 1–60 and is always drawn at 0.
			if (lockFrames % 2 == 0)
			{
				this.PlayerAnime[(PlayerAction)this.State][Direction][StateFrames]
					.Draw(new Point(X, Y));
			}
		}

		public void Damage()
		{
			// Hits are ignored while any lock remains, so the player cannot be damaged again
			// within 180 frames.
			if (lockFrames > 0) return;
			Sounds.PlayerDamage.Play();
			lockFrames = 180;
			GetScore(1);
		}

		public void GetScore(int score)
		{
			GetScore(score, this.X, this.Y);
		}

		public void GetScore(int score, int x, int y)
		{
			this.Score += score;
			// The score effect appears 24 pixels above the given point.
			this.Map.AddEffect(new GOScore(this, score), x, y - 24);
		}
	}
}
