/*
 * A player's tower placed on a map cell, moving through State -1 (waiting to settle), 0 (standing)
 * and 1 (falling, removed after 20 frames). It settles only on a frame when no player overlaps its
 * 32×32 box, and settling awards the owner 200 points. A standing tower takes rival damage through
 * Damage and copies its gauge into the cell under it. Remove charges the owner 200 points when the
 * tower falls.
 */
using Sys = System;
using Col = System.Collections.Generic;
using Draw = System.Drawing;
using Io = System.IO;

using GSDK = Rentanix.GameSDK.GSystem.GSDK;

using Rentanix.GameSDK.Direct3D;

namespace MFiY.GObjects {
    class GOTower : GObject {
        public int GaugeMax = 1000;

        public int Gauge;
        public GOPlayer Owner;

        D3DAnime[] animes;
        public GOTower(GOPlayer owner) {
            this.Owner = owner;
            this.animes = owner.TowerAnime;
            this.State = -1;

            this.Gauge = this.GaugeMax;
        }

        public override void Update() {
            // While a player overlaps, the hit box is moved far off-map and checked again next
            // frame, so nothing collides with an unsettled tower.
            if(this.State == -1) {
                this.HitRect = new Draw.Rectangle(-16, -16, 32, 32);

                foreach(GOPlayer p in this.Map.Players) {
                    if(p != null && this.IntersectsWith(p)) {
                        this.HitRect = new Draw.Rectangle(-10000, -10000, 1, 1);
                        this.StateFrames = 0;
                        return;
                    }
                }
                this.State = 0;
                Owner.GetScore(200, X, Y);
                Resources.Sounds.CircleBonus.Play();
                return;
            }
            if(this.State == 0) {
                return;
            }
            if(this.State == 1) {
                // PostUpdate reset StateFrames to 0 when State became 1, so this fires 20 frames
                // into the falling animation.
                if(this.StateFrames == 20) {
                    this.Map.RemoveObject(this);
                }
            }
        }

        public void Damage(int player, int damage) {
            if(this.State != 0) {
                return;
            }
            // Hits credited to the tower's own owner are ignored.
            if(Owner == this.Map.Players[player]) {
                return; // FF機能
            }
            // Starting from 1000, 50-point bullets break the tower on the 20th hit.
            this.Gauge -= damage;
            if(this.Gauge <= 0) {
                this.Gauge = 0;
                this.Remove();
            }
            else {
                Resources.Sounds.AttackHit.Play();
            }
            this.Map[X / 32, Y / 32].Gauge = Gauge;
        }
        public void Remove() {
            if(this.State == 1) {
                return;
            }
            this.State = 1;
            if(this.Gauge == 0) {
                // Only a broken tower clears the cell's owner; a tower removed with gauge left
                // keeps it.
                this.Map[X / 32, Y / 32].Owner = null;
                Owner.GetScore(-200, X, Y);
                Resources.Sounds.TowerBroke.Play();
            }
            else {
                Owner.GetScore(-200, X, Y);
                Resources.Sounds.TowerNG.Play();
            }
        }

        public override void Draw() {
            var color = Owner.PlayerColor;
            switch(this.State) {
            case 0:
                Owner.TowerAnime[0][this.StateFrames].Draw(new Draw.Point(this.X, this.Y), (int)Argb.White.SetAlpha(255));
                GSDK.D3D.DrawFilledRectangle(new Draw.Rectangle(X + 1 - 16, Y + 12, 30, 4), (int)Argb.Black.SetAlpha(255));
                GSDK.D3D.DrawFilledRectangle(new Draw.Rectangle(X + 2 - 16, Y + 13, Gauge * 30 / this.GaugeMax, 2), (int)color);
                break;
            case 1:
                Owner.TowerAnime[1][this.StateFrames].Draw(new Draw.Point(this.X, this.Y), (int)Argb.White.SetAlpha(255));
                break;
            }
        }
    }
}
