/*
 * A projectile that moves 5 pixels per update along one of four axis directions. It hits the first
 * overlapping player, wall or tower it finds on the map, then removes itself and leaves a red
 * circle effect. Players take Damage(), and towers take 50 damage credited to the owner's
 * PlayerID.
 */
using System.Collections.Generic;
using Sys = System;
using Col = System.Collections.Generic;
using Draw = System.Drawing;
using Io = System.IO;

using GSDK = Rentanix.GameSDK.GSystem.GSDK;

using Rentanix.GameSDK.Direct3D;

namespace MFiY.GObjects {
    class GOBullet : GObject {
        GOPlayer Owner;
        int Direction;
        D3DAnime anime;
        public GOBullet(GOPlayer owner, int direction) {
            this.Owner = owner;
            this.Direction = direction;
            this.anime = Resources.Textures.LoadBullet(GSDK.D3D);
            this.HitRect = new Draw.Rectangle(-4, -4, 8, 8);
        }

        public sealed override void Update() {
            // Direction picks the step: 0 moves -Y, 1 moves +Y, 2 moves -X and 3 moves +X. A value
            // outside 0..3 throws an index exception.
            int[] dx = new int[] { 0, 0, -1, 1 }, dy = new int[] { -1, 1, 0, 0 };
            this.X += dx[this.Direction] * 5;
            this.Y += dy[this.Direction] * 5;

            // The objects are copied out first, so RemoveObject calls made inside the loop don't
            // alter the collection being walked.
            var list = new Col::List<GObject>();
            var values = this.Map.Objects.Values;
            while(values.MoveNext()) {
                list.Add(values.Current);
            }
            foreach(var o in list) {
                // Only the first matching object is handled; each branch breaks after the bullet
                // is removed.
                if(o != this && o.IntersectsWith(this)) {
                    if(o is GOPlayer) {
                        ((GOPlayer)o).Damage();
                        Remove();
                        break;
                    }
                    if(o is GOWall) {
                        Remove();
                        break;
                    }
                    if(o is GOTower) {
                        ((GOTower)o).Damage(Owner.PlayerID, 50);
                        this.Map.AddEffect(new GOCircleEffect(0.4, Argb.Red), this.X, this.Y);
                        this.Map.RemoveObject(this);
                        break;
                    }
                }
            }
        }
        void Remove() {
            this.Map.RemoveObject(this);
            this.Map.AddEffect(new GOCircleEffect(0.4, Argb.Red), this.X, this.Y);
        }

        public sealed override void Draw() {
            // Rotation for each Direction, in the same 0..3 order as the movement tables.
            double[] theta = new double[] { 0, 0.5, 0.75, 0.25 };
            this.anime[this.StateFrames].Draw(new Draw.Point(this.X,this.Y),0.7,0.7, theta[this.Direction], (int)Argb.White);
        }
    }
}
