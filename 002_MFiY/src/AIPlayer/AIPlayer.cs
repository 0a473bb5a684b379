/*
 * Read-only views of a running match for AI code. GameEnvironmentInfo wraps a Map and hands out
 * MapInfo, PlayerInfo and CellInfo objects. These wrappers keep only references and coordinates.
 * Every property reads the live map or player object when it is accessed, so a view stays current
 * without being rebuilt, but separate reads within one frame can differ if the game changes in
 * between.
 */
using System;
using MFiY.GObjects;
using Rentanix.GameSDK.GSystem;

namespace MFiY.AIPlayer
{
	public class GameEnvironmentInfo
	{
		private Map map;

		internal GameEnvironmentInfo(Map map)
		{
			this.map = map;
		}

		public int RemainTime
		{
			get
			{
				return map.GameTimer;
			}
		}

		public MapInfo GetMapInfo()
		{
			return new MapInfo(map);
		}

		public PlayerInfo GetPlayerInfo(int player)
		{
			// Indices outside 0–3 and empty slots both give null rather than throwing.
			if (player < 0 || player >= 4) return null;
			if (map.Players[player] == null) return null;
			return new PlayerInfo(map.Players[player]);
		}

		public PlayerInfo[] GetPlayers()
		{
			// The array always has four entries in slot order, with null for each empty slot.
			return new PlayerInfo[] { 
				GetPlayerInfo(0), 
				GetPlayerInfo(1), 
				GetPlayerInfo(2), 
				GetPlayerInfo(3) 
			};
		}
	}

	public class MapInfo
	{
		private Map map;

		internal MapInfo(Map map)
		{
			this.map = map;
		}

		public CellInfo GetCellInfo(int x, int y)
		{
			if (map.Valid(x, y))
			{
				return new CellInfo(map, x, y);
			}
			else
			{
				return null;
			}
		}

		public int Width
		{
			get
			{
				// Width is the first dimension of cells2D and Height the second, which matches the
				// (x, y) order used by GetCellInfo and the indexer.
				return map.cells2D.GetLength(0);
			}
		}

		public int Height
		{
			get
			{
				return map.cells2D.GetLength(1);
			}
		}

		public CellInfo this[int x, int y]
		{
			get
			{
				return GetCellInfo(x, y);
			}
		}
	}

	public class PlayerInfo : IEquatable<PlayerInfo>
	{
		private GOPlayer player;

		internal PlayerInfo(GOPlayer p)
		{
			player = p;
		}

		public int PlayerID
		{
			get
			{
				return player.PlayerID;
			}
		}

		public int Score
		{
			get
			{
				return player.Score;
			}
		}

		public int X
		{
			get
			{
				return player.X;
			}
		}

		public int Y
		{
			get
			{
				return player.Y;
			}
		}

		/// <summary>
		/// Equality is by PlayerID alone, so two wrappers built by separate calls for the same
		/// player compare equal.
		/// </summary>
		public bool Equals(PlayerInfo other)
		{
			return other != null && PlayerID == other.PlayerID;
		}
	}

	public class CellInfo
	{
		private Map map;
		private int x;
		private int y;

		internal CellInfo(Map map, int x, int y)
		{
			this.map = map;
			this.x = x;
			this.y = y;
		}

		public PlayerInfo Owner
		{
			get
			{
				// Each read builds a new PlayerInfo, so compare owners with Equals rather than by
				// reference.
				if (map[x, y].Owner == null) return null;
				return new PlayerInfo(map[x, y].Owner);
			}
		}

		public bool IsLocked
		{
			get
			{
				return map[x, y].State == CellState.LockedCircle;
			}
		}

		public bool HasTower
		{
			get
			{
				return map.tower2D[x, y] != null;
			}
		}

		public bool HasWall
		{
			get
			{
				return map.wall2D[x, y] != null;
			}
		}

		public int Life
		{
			get
			{
				return map[x, y].Gauge;
			}
		}
	}

	class AIBase
	{
	}
}
