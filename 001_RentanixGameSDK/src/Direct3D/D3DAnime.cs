using System;
using System.Drawing;

namespace Rentanix.GameSDK.Direct3D
{
    /// <summary>
    /// GSDK の描画系の機能を使用して、
    /// テクスチャのアニメーションを操作します。<br />
    /// スプライトのアニメーションは、スプライトの配列を指定コマス分アニメ
    /// ーションさせています。
    /// </summary>
    public class D3DAnime
    {
        protected D3DChara[] characters;
        protected int loopPoint;

        /// <summary>
        /// アニメーションオブジェクトを作成します。
        /// </summary>
        /// <param name="anime">使用するスプライトの配列</param>
        public D3DAnime(D3DChara[] anime)
        {
            this.characters = anime;
            this.loopPoint = anime.Length - 1;
        }

        /// <summary>
        /// アニメーションオブジェクトを設定したパターンで作成します。
        /// </summary>
        /// <param name="anime">使用するスプライトの配列</param>
        /// <param name="loopPoint">ループするフレーム番号</param>
        public D3DAnime(D3DChara[] anime, int loopPoint)
        {
            this.characters = anime;
            while (loopPoint < 0)
                loopPoint += characters.Length;
            this.loopPoint = loopPoint;
        }

        /// <summary>
        /// アニメーションオブジェクトを生成します。<br />
        /// アニメーションの段数は (x * y) になり、１パターン中の
        /// 各画像の間隔は (sw, sh) になります。<br />
        /// 元になるスプライトは start で指定した座標から作成されます。
        /// </summary>
        /// <param name="texture">使用するテクスチャ</param>
        /// <param name="start">スプライト抽出元のテクスチャ上の開
        /// 始座標</param>
        /// <param name="size">画像の大きさ</param>
        /// <param name="center">スプライト生成時の中心点の位置</param>
        /// <param name="x">横段数</param>
        /// <param name="y">縦段数</param>
        /// <param name="f">画像毎のフレーム数</param>
        /// <param name="loopPoint">ループするフレーム番号</param>
        public D3DAnime(D3DTexture texture,
            Point start, Size size, Point center,
            int x, int y, int f, int loopPoint)
        {
            this.characters = new D3DChara[x * y * f];

            for (int i = 0; i < y; i++)
            {
                for (int j = 0; j < x; j++)
                {
                    D3DChara chara = new D3DChara(texture,
                        new Rectangle(size.Width * j + start.X, size.Height * i + start.Y, size.Width, size.Height),
                        center);
                    for (int k = 0; k < f; k++)
                    {
                        characters[(i * x + j) * f + k] = chara;
                    }
                }
            }

            while (loopPoint < 0)
                loopPoint += characters.Length;
            this.loopPoint = loopPoint;
        }

        /// <summary>
        /// 指定したフレームの Character を取得する
        /// メソッド
        /// </summary>
        /// <param name="idx">返すCharacterの管理番号</param>
        /// <returns>指定したフレームの Character</returns>
        public D3DChara GetFrame(int idx)
        {
            int l = this.characters.Length;
            int ln = l - loopPoint;

            if (idx < 0) throw new ArgumentOutOfRangeException("idx");
            if (idx < loopPoint) return this.characters[idx];
            return this.characters[((idx - loopPoint) % ln) + loopPoint];
        }

        /// <summary>
        /// 指定したフレームの Character を取得する
        /// プロパティ
        /// </summary>
        public D3DChara this[int index]
        {
            get { return GetFrame(index); }
        }
    }
}
