/*
 * Holds one match: a 20 by 12 grid of cells, the object and effect lists, the players, score
 * boards, background, music and countdown. The constructor builds the grid and walls, places up to
 * four players in the corners and picks a map and a track. Each Update ticks the timer and updates
 * objects and effects. It then builds or removes towers from cell patterns, updates the cells, and
 * runs every PostUpdate after all the Updates. Draw layers the background, cells, objects sorted
 * by Y, effects, then boards and timer, under two world transforms.
 */
using System;
using System.Collections.Generic;
using Rentanix.GameSDK.Util;

using Rect = System.Drawing.Rectangle;

using Rentanix.GameSDK.GSystem;
using Rentanix.GameSDK.DirectSound;
using Rentanix.GameSDK.Direct3D;

namespace MFiY
{
    class Map
    {
        /// <summary>
        /// Decremented once per Update; UI.Timer shows it divided by 60, and GAMEEND is true once
        /// it reaches zero.
        /// </summary>
        public int GameTimer = 7259;
        public bool GAMEEND
        {
            get { return GameTimer <= 0; }
        }

        public LinkedDictionary<int, GObjects.GObject> Objects = new LinkedDictionary<int, GObjects.GObject>();
        public LinkedDictionary<int, GObjects.GObject> Effects = new LinkedDictionary<int, GObjects.GObject>();

        /// <summary>
        /// Wall layouts, one picked at random per match. Character i is read as cell (i % w, i /
        /// w), and '1' places a visible wall, so each string needs at least w*h characters.
        /// </summary>
        private string[] MapData = new string[]
        {
            "000000000000000000000101010101101010101000000000000000000000010101010110101010100000000000000000000001010101011010101010010101010110101010100000000000000000000001010101011010101010000000000000000000000101010101101010101000000000000000000000",
            "000000000000000000000101010101101010101000000000000000000000010101010110101010100000000000000000000001010101011010101010010101010110101010100000000000000000000001010101011010101010000000000000000000000101010101101010101000000000000000000000",
            "000000000000000000000101010101101010101000000000000000000000010101010110101010100000000000000000000001010101011010101010010101010110101010100000000000000000000001010101011010101010000000000000000000000101010101101010101000000000000000000000",
            "000000000000000000000111000011110000111001110000111100001110011100001111000011100000000000000000000000000110000001100000000001100000011000000000000000000000000001110000111100001110011100001111000011100111000011110000111000000000000000000000",
            "000000000000000000000111000011110000111001110000111100001110011100001111000011100000000000000000000000000110000001100000000001100000011000000000000000000000000001110000111100001110011100001111000011100111000011110000111000000000000000000000",
            "000111111111111110001100111111111111001111100111111111100111111000000000000001111110000000000000011111100000000000000111111000000000000001111110000000000000011111100000000000000111111001111111111001111100111111111111001100011111111111111000",
            "000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000",
            "000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000",
            "000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000",
            "000000000000000000000000000000000000000000000000000000000000000111110000111110000001000100001000100000010101000010101000000101010000101010000001000100001000100000011111000011111000000000000000000000000000000000000000000000000000000000000000",
            "000000000000000000000000000000000000000000000000000000000000000111110000111110000001000100001000100000010101000010101000000101010000101010000001000100001000100000011111000011111000000000000000000000000000000000000000000000000000000000000000",
            "000000000000000000000000000001100000000000100000000000000100000100000000000010000000000100001000000000000000000000000000000000000000000000000000000100001000000000010000000000001000001000000000000001000000000001100000000000000000000000000000",
            "000000000000000000000000000001100000000000100000000000000100000100000000000010000000000100001000000000000000000000000000000000000000000000000000000100001000000000010000000000001000001000000000000001000000000001100000000000000000000000000000",
            "000000000000000000000000000001100000000000100000000000000100000100000000000010000000000100001000000000000000000000000000000000000000000000000000000100001000000000010000000000001000001000000000000001000000000001100000000000000000000000000000"
        };

        public Map(GObjects.GOPlayer[] players)
        {
            // The grid size is fixed here, and the player corner positions below assume 32-pixel
            // cells: 608 = 19*32 and 352 = 11*32.
            CreateCells(20, 12);

            Players = new GObjects.GOPlayer[4];
            Boards = new UI.ScoreBoard[4];

            // players needs at least four entries. A null slot leaves both the player and its
            // board empty, and BuildTower and Draw skip those slots.
            for (int i = 0; i < 4; ++i)
            {
                if (players[i] != null)
                {
                    Players[i] = players[i];
                    Boards[i] = new UI.ScoreBoard(Players[i]);
                    Players[i].Direction = 1;
                    AddObject(Players[i], (i % 2 == 0) ? 0 : 608, (i < 2) ? 0 : 352);

                }
            }
           
            // n chooses both the background texture and the row of tracks. The second draw picks
            // one of six entries, so a track listed more than once in a row is more likely.
            var rand = new XSRandom();

            int n = rand.Next(3);
            bmp = Resources.Textures.LoadMap(GSDK.D3D, n);
            bgm = new DSMusic[][]
            {
                new DSMusic[]{
                    Music.BgmTracks.Dragon,
                    Music.BgmTracks.Hotpink,
                    Music.BgmTracks.Stg03,
                    Music.BgmTracks.Stg03,
                    Music.BgmTracks.Stg03,
                    Music.BgmTracks.Wing,
                }, 
                new DSMusic[]{
                    Music.BgmTracks.Dragon,
                    Music.BgmTracks.Hotpink,
                    Music.BgmTracks.Hotpink,
                    Music.BgmTracks.Hotpink,
                    Music.BgmTracks.Milkyway,
                    Music.BgmTracks.Wing,
                }, 
                new DSMusic[]{
                    Music.BgmTracks.Milkyway,
                    Music.BgmTracks.Hotpink,
                    Music.BgmTracks.Forest,
                    Music.BgmTracks.Forest,
                    Music.BgmTracks.Forest,
                    Music.BgmTracks.Milkyway,
                }
            }[n][rand.Next(6)];

            bgm.PlayFadeIn(1, 0);

            timer = new UI.Timer(this);
        }

        int Width, Height;

        GObjects.GOCell[] cells;
        public GObjects.GOCell[,] cells2D;

        public GObjects.GOTower[,] tower2D;
        public GObjects.GOWall[,] wall2D;

        public DSMusic bgm;

		D3DChara bmp;

        /// <summary>
        /// Off-grid coordinates yield a new GOInvalidCell instead of throwing, which lets the
        /// neighbour scans in IsLevel1Tower and the Lock/Unlock loops run at the grid edges.
        /// </summary>
        public GObjects.GOCell this[int x, int y]
        {
            get
            {
                if (Valid(x, y))
                    return cells2D[x, y];
                return new GObjects.GOInvalidCell(x, y);
            }
            
        }
        public bool Valid(int x, int y)
        {
            if (x < 0 || x >= cells2D.GetLength(0) || y < 0 || y >= cells2D.GetLength(1))
                return false;
            return true;
        }
        /// <summary>
        /// Creates the cell grid along with tower and wall lookup arrays of the same size, then
        /// adds four invisible border walls and the visible walls from a random layout.
        /// </summary>
        public void CreateCells(int w, int h)
        {
            Width = w; Height = h;
            cells2D = new GObjects.GOCell[w, h];
            tower2D = new GObjects.GOTower[w, h];
            wall2D = new GObjects.GOWall[w, h];
            cells = new GObjects.GOCell[w * h];
            for (int y = 0; y < h; ++y)
            {
                for (int x = 0; x < w; ++x)
                {
                    var cell = new GObjects.GOCell(x, y);
                    cell.Map = this;
                    // cells is row-major (index y*w+x), while cells2D is indexed [x, y]; both hold
                    // the same cell objects.
                    cells[y * w + x] = cells2D[x, y] = cell;
                }
            }
            // Border walls are neither drawn nor stored in wall2D; their hit rectangles cover a
            // 32-pixel band just outside the w*32 by h*32 area.
            var wallU = new GObjects.GOWall(false);
            wallU.HitRect = new Rect(0, -32, w * 32, 32);
            var wallD = new GObjects.GOWall(false);
            wallD.HitRect = new Rect(0, h * 32, w * 32, 32);
            var wallL = new GObjects.GOWall(false);
            wallL.HitRect = new Rect(-32, 0, 32, h * 32);
            var wallR = new GObjects.GOWall(false);
            wallR.HitRect = new Rect(w * 32, 0, 32, h * 32);
            AddObject(wallU, -16, -16);
            AddObject(wallD, -16, -16);
            AddObject(wallL, -16, -16);
            AddObject(wallR, -16, -16);

            // The layout comes from System.Random, not from the XSRandom used for the map and
            // music.
            var wallLayout = MapData[new System.Random().Next(MapData.Length)];

            for (int i = 0; i < w * h; ++i)
            {
                if (wallLayout[i] == '1')
                {
                    var wall = new GObjects.GOWall(true);
                    AddObject(wall, 32 * (i % w), 32 * (i / w));
                    // Example with w = 20: i = 45 gives cell (5, 2) at pixel position (160, 64).
                    wall2D[i % w, i / w] = wall;
                }
            }
        }
        /// <summary>
        /// Effects and objects take ids from the same counter, so each id is unique across both
        /// dictionaries, and removal finds an object by that id.
        /// </summary>
        public void AddEffect(GObjects.GObject obj, int x, int y)
        {
            obj.X = x; obj.Y = y;
            obj.Map = this;
            obj.objid = objcount++;
            Effects[obj.objid] = obj;
        }

        public void RemoveEffect(GObjects.GObject e)
        {
            Effects.Remove(e.objid);
        }

        public void AddObject(GObjects.GObject obj, int x, int y)
        {
            obj.Map = this;
            obj.objid = objcount++;
            obj.X = x; obj.Y = y;
            Objects[obj.objid] = obj;
        }

        public void RemoveObject(GObjects.GObject obj)
        {
            Objects.Remove(obj.objid);
        }

        int objcount = 0;

        /// <summary>
        /// Order matters: towers are built from cell states after all objects have updated but
        /// before the cells update, and every PostUpdate runs only after all Updates.
        /// </summary>
        public void Update()
        {
            --GameTimer;
            // From 600 down, the countdown sound plays whenever the timer is a multiple of 60
            // (600, 540, and so on down to 0), and at 0 the end sound also plays.
            if (GameTimer <= 600)
            {
                if (GameTimer % 60 == 0)
                    Resources.Sounds.CountDown.Play();
            }
            // The equality test fires only once, even though GameTimer keeps decreasing on later
            // updates.
            if (GameTimer == 0)
            {
                Resources.Sounds.GameEnd.Play();
                bgm.StopFadeOut(1500,0);
            }
            Objects.ForEach((GObjects.GObject obj) => { obj.Update(); });
            Effects.ForEach((GObjects.GObject obj) => { obj.Update(); });
            BuildTower();
            Array.ForEach(cells, (GObjects.GOCell cell) => { cell.Update(); });
            Objects.ForEach((GObjects.GObject obj) => { obj.PostUpdate(); });
            Effects.ForEach((GObjects.GObject obj) => { obj.PostUpdate(); });
            Array.ForEach(cells, (GObjects.GOCell cell) => { cell.PostUpdate(); });
        }

        public void Draw()
        {
            // The background is drawn with a (48, 32) offset, while the play field uses (96, 176),
            // so object coordinates are relative to the grid origin.
            GSDK.D3D.WorldTransform = MathLib.Transform2D(1, 1, 0, 48, 32);
            bmp.Draw(System.Drawing.Point.Empty);

            GSDK.D3D.UpdateBlendMode();
            GSDK.D3D.WorldTransform = MathLib.Transform2D(1, 1, 0, 96, 176);
            Array.ForEach(cells, (GObjects.GOCell cell) => { cell.Draw(); });
            // Objects are re-sorted by Y every frame so that those lower on the field draw over
            // those above them; effects are not sorted and draw on top.
            Objects.Sort((GObjects.GObject a, GObjects.GObject b) => { return a.Y - b.Y; });
            Objects.ForEach((GObjects.GObject obj) => { obj.Draw(); });
            Effects.ForEach((GObjects.GObject obj) => { obj.Draw(); });
            
            GSDK.D3D.UpdateBlendMode();
            // Restores the background offset for the score boards and the timer.
            GSDK.D3D.WorldTransform = MathLib.Transform2D(1, 1, 0, 48, 32);
            for (int i = 0; i < Boards.Length; ++i)
            {
                if (Boards[i] != null)
                    Boards[i].Draw();
            }
            timer.Draw();
        }
        /// <summary>
        /// True when the plus shape centred at (x, y), meaning the cell and its four neighbours, is
        /// all owned by player in CompleteCircle or LockedCircle state. None of the eight cells at
        /// distance two that player owns may be in any state other than None or MakingCircle; cells
        /// at that distance owned by others are ignored. Example: a complete plus plus a further
        /// complete circle of the same player at (x+2, y) fails.
        /// </summary>
        public bool IsLevel1Tower(GObjects.GOPlayer player, int x, int y)
        {
            int[] dx1 = new int[] { 0, 1, 0, -1, 0 }, dy1 = new int[] { 0, 0, 1, 0, -1 };
            int[] dx2 = new int[] { 2, 1, 0, -1, -2, -1, 0, 1 }, dy2 = new int[] { 0, 1, 2, 1, 0, -1, -2, -1 };
            bool success = true;
            for (int i = 0; i < dx1.Length; ++i)
            {
                var t = this[x + dx1[i], y + dy1[i]];
                success &= t.Owner == player;
                // Accepting LockedCircle lets the pattern keep passing for cells that BuildTower1
                // has locked.
                success &= (t.State == GObjects.CellState.CompleteCircle || t.State == GObjects.CellState.LockedCircle);
            }
            for (int i = 0; i < dx2.Length; ++i)
            {
                var t = this[x + dx2[i], y + dy2[i]];
                if (t.Owner == player)
                {
                    success &= (t.State == GObjects.CellState.None || t.State == GObjects.CellState.MakingCircle);
                }
                
            }
            return success;
        }

        /// <summary>
        /// Scans every grid cell on each update. An empty slot gets a tower for any player whose
        /// pattern matches, and an existing tower is removed once its owner's pattern no longer
        /// holds.
        /// </summary>
        public void BuildTower()
        {
            for (int y = 0; y < Height; y++)
            {
                for (int x = 0; x < Width; x++)
                {
                    if (tower2D[x, y] == null)
                    {
                        for (int pi = 0; pi < Players.Length; pi++)
                        {
                            if (Players[pi] != null)
                            {
                                if (IsLevel1Tower(Players[pi], x, y))
                                {
                                    BuildTower1(Players[pi], x, y);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (!IsLevel1Tower(tower2D[x, y].Owner, x, y))
                        {
                            RemoveTower1(x, y);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Places a tower at the cell's pixel position, carries over the centre cell's Gauge and
        /// posts Lock to the five plus cells; does nothing if a tower already stands there.
        /// </summary>
        public void BuildTower1(GObjects.GOPlayer player, int x, int y)
        {
            if (tower2D[x, y] != null)
                return;
            var tower = new GObjects.GOTower(player);
            AddObject(tower, x * 32, y * 32);
            tower.Gauge = this[x, y].Gauge;
            tower2D[x, y] = tower;
            int[] dx1 = new int[] { 0, 1, 0, -1, 0 }, dy1 = new int[] { 0, 0, 1, 0, -1 };
            for (int i = 0; i < dx1.Length; ++i)
            {
                this[x + dx1[i], y + dy1[i]].PostMessage(GObjects.Message.Lock, 0, 0);
            }
        }

        /// <summary>
        /// Reverses BuildTower1: removes the tower object, posts Unlock to the same five cells and
        /// clears the slot so BuildTower can build there again.
        /// </summary>
        public void RemoveTower1(int x, int y)
        {
            if (tower2D[x, y] == null)
                return;
            tower2D[x, y].Remove();

            int[] dx1 = new int[] { 0, 1, 0, -1, 0 }, dy1 = new int[] { 0, 0, 1, 0, -1 };
            for (int i = 0; i < dx1.Length; ++i)
            {
                this[x + dx1[i], y + dy1[i]].PostMessage(GObjects.Message.Unlock, 0, 0);
            }
            tower2D[x, y] = null;
        }

		public GObjects.GOPlayer[] Players;

        public UI.ScoreBoard[] Boards;
        UI.Timer timer;
    }
}
