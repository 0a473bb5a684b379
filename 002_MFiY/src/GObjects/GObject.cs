/*
 * Base type of every map object. It keeps a position, a hit box relative to that position with an
 * offset copy cached on every change, and an int State whose frame counter PostUpdate advances.
 * Subclasses supply Update and Draw, and PostUpdate must run after each Update for StateFrames to
 * count.
 */
using Sys = System;
using Col = System.Collections.Generic;
using Draw = System.Drawing;

namespace MFiY.GObjects {
    abstract class GObject {
        public Map Map;
        public int objid;

        int x;
        public int X {
            get { return this.x; }
            set { this.x = value; this.UpdateHitRect(); }
        }
        Draw.Rectangle rect;
        public Draw.Rectangle HitRect {
            /// <summary>Hitrect relative to X & Y</summary>
            /// <remarks>returns non offsetted rect</remarks>
            get { return this.rect; }
            /// <summary>Set the size of hitrect (relative to X & Y)</summary>
            set { this.rect = value; this.UpdateHitRect(); }
        }
        int y;
        public int Y {
            get { return this.y; }
            set { this.y = value; this.UpdateHitRect(); }
        }
        int state;
        /// <summary>オブジェクトの状態。Cellでは状態を表す。</summary>
        public int State {
            get { return state; }
            set { state = value; }
        }

        int pstate;
        int fcount;
        /// <summary>指定状態の継続フレーム数。Stateが変更されると0に戻される</summary>
        public int StateFrames {
            get { return this.fcount; }
            set { this.fcount = value; }
        }
        public abstract void Update();
        public abstract void Draw();

        Draw.Rectangle precalcHitrect;
        void UpdateHitRect() {
            // オフセットされたrectをキャッシュして、交差判定の高速化を図る
            // オフセットされたrectを毎回作りたくないので、プロパティを介して判定を行う
            this.precalcHitrect = this.rect;
            // For example, rect (-16, -16, 32, 32) at X 64, Y 96 is cached as (48, 80, 32, 32).
            this.precalcHitrect.Offset(this.X, this.Y);
        }
        public bool IntersectsWith(GObject o) {
            return this.precalcHitrect.IntersectsWith(o.precalcHitrect);
        }

        /// <summary>Updateの後に呼ばないといけないメソッド</summary>
        public void PostUpdate() {
            this.fcount++;
            // The counter is bumped first and then zeroed on a state change, so the first frame
            // after a change reads 0.
            if(state != pstate) {
                pstate = state;
                fcount = 0;
            }
        }
    }
}
