/*
 * Holds the color, position, scale and angle that a drawable task's Draw works from, and builds
 * animator tasks that change those values on a target frame by frame. The factory methods only
 * construct the animators; each one runs once it is appended into a task tree. While running, an
 * animator writes to the target in Internal and exits when its frame count reaches zero or the
 * target is no longer Alive. The destination animators read their start value in Initialize, when
 * they begin, so animators chained one after another each continue from where the previous one
 * left the target.
 */
using System.Drawing;
using Rentanix.GameSDK.Direct3D;

namespace Rentanix.GameSDK.TaskSystem.Library
{
    /// <summary>
    /// 基本的なUI操作をサポートする、オリジナルのテキストとして動作する
    /// <see cref="Task"/>クラスの拡張クラスです。
    /// </summary>
    public abstract class DrawableTask : Task
    {
        /// <summary>
        /// Defaults are Argb.White, the origin, scale 1 on both axes and angle 0.
        /// </summary>
        Argb color = Argb.White;
        Point location = Point.Empty;
        double scaleX = 1, scaleY = 1;
        double angle = 0;

        /// <summary>
        /// 現在の色合いを参照または変更します。
        /// </summary>
        public Argb Color
        {
            get { return this.color; }
            set { this.color = value; }
        }
        /// <summary>
        /// 現在の不透明度を参照または変更します。
        /// </summary>
        public int Alpha
        {
            get { return this.color.A; }
            // Alpha is stored inside Color, so setting either one changes the other.
            set { this.color = this.color.SetAlpha(value); }
        }
        /// <summary>
        /// 移動先座標を参照または変更します。
        /// </summary>
        public Point Location
        {
            get { return this.location; }
            set { this.location = value; }
        }
        /// <summary>
        /// 横方向に何倍に拡大するかを参照または変更します。
        /// </summary>
        public double ScaleX
        {
            get { return this.scaleX; }
            set { this.scaleX = value; }
        }
        /// <summary>
        /// 縦方向に何倍に拡大するかを参照または変更します。
        /// </summary>
        public double ScaleY
        {
            get { return this.scaleY; }
            set { this.scaleY = value; }
        }
        /// <summary>
        /// 回す量を参照または変更します。
        /// 1.0で1周です。
        /// </summary>
        public double Angle
        {
            get { return this.angle; }
            set { this.angle = value; }
        }

        /// <summary>
        /// 任意のタスクに対して、フェードイン/フェードアウトを行わせます。
        /// このメソッドは子として実行するタスクを生成して返すのみで、
        /// 実行する場合は、AppendNext等を使って明示する必要があります。
        /// </summary>
        /// <param name="frames">移動に必要なフレーム数</param>
        /// <param name="dest">
        /// 移動先の不透明度（0（透明）～255（不透明））
        /// </param>
        public FaderByDestination FadeTo(int frames, int dest)
        {
            return new FaderByDestination(this, frames, dest);
        }

        /// <summary>
        /// 任意のタスクを好きな位置へ移動させます。
        /// このメソッドは子として実行するタスクを生成して返すのみで、
        /// 実行する場合は、AppendNext等を使って明示する必要があります。
        /// </summary>
        /// <param name="frames">移動に必要なフレーム数</param>
        /// <param name="dest">移動先の座標</param>
        public TranslaterByDestination TranslateTo(int frames, Point dest)
        {
            return new TranslaterByDestination(this, frames, dest);
        }
        /// <summary>
        /// 任意のタスクを好きな位置へ移動させます。
        /// このメソッドは子として実行するタスクを生成して返すのみで、
        /// 実行する場合は、AppendNext等を使って明示する必要があります。
        /// </summary>
        /// <param name="frames">移動に必要なフレーム数</param>
        /// <param name="speedX">横方向の移動速度</param>
        /// <param name="speedY">縦方向の移動速度</param>
        public TranslaterBySpeed TranslateBy(int frames, int speedX, int speedY)
        {
            return new TranslaterBySpeed(this, frames, speedX, speedY);
        }

        /// <summary>
        /// 任意のタスクを好きな方向へ回転させます。
        /// このメソッドは子として実行するタスクを生成して返すのみで、
        /// 実行する場合は、AppendNext等を使って明示する必要があります。
        /// </summary>
        /// <param name="frames">回転に必要なフレーム数</param>
        /// <param name="speedCW">回転速度</param>
        public RotaterBySpeed RotateBy(int frames, double speedCW)
        {
            // speedCW is measured in turns per frame, because Angle uses 1.0 for a full turn; for
            // example, 0.01 over 100 frames makes one turn.
            return new RotaterBySpeed(this, frames, speedCW);
        }

        /// <summary>
        /// 任意のタスクを指定角度へ回転させます。
        /// このメソッドは子として実行するタスクを生成して返すのみで、
        /// 実行する場合は、AppendNext等を使って明示する必要があります。
        /// </summary>
        /// <param name="frames">回転に必要なフレーム数</param>
        /// <param name="dest">移動先の角度</param>
        public RotaterByDestination RotateTo(int frames, double dest)
        {
            return new RotaterByDestination(this, frames, dest);
        }

        /// <summary>
        /// 任意のタスクを好きな倍率へスケーリングさせます。
        /// このメソッドは子として実行するタスクを生成して返すのみで、
        /// 実行する場合は、AppendNext等を使って明示する必要があります。
        /// </summary>
        /// <param name="frames">移動に必要なフレーム数</param>
        /// <param name="destScaleX">移動先の横方向スケール</param>
        /// <param name="destScaleY">移動先の縦方向スケール</param>
        public ScalerByDestination ScaleTo(int frames, double destScaleX, double destScaleY)
        {
            return new ScalerByDestination(this, frames, destScaleX, destScaleY);
        }

        /// <summary>
        /// 任意のタスクのスケールを変えるタスク
        /// </summary>
        public class ScalerByDestination : Task
        {
            DrawableTask target;
            double endX, endY, startX, startY;
            /// <summary>
            /// frames counts down from length to zero; length keeps the total and serves as the
            /// interpolation denominator.
            /// </summary>
            int frames, length;

            internal ScalerByDestination(DrawableTask target, int frames, double scaleX, double scaleY)
            {
                this.target = target;
                // frames is decremented before each write, so the first Internal call already
                // moves one step away from start.
                this.length = this.frames = frames;
                this.endX = scaleX;
                this.endY = scaleY;
            }

            public override void Initialize()
            {
                this.startX = this.target.ScaleX;
                this.startY = this.target.ScaleY;
                // Zero or negative frames finish at once: the end value is set and the task exits.
                if (this.frames <= 0)
                {
                    this.target.ScaleX = this.endX;
                    this.target.ScaleY = this.endY;
                    this.Exit(0);
                }
            }

            public override void Internal()
            {
                --this.frames;
                // Linear interpolation on the remaining frame count: the value equals start when
                // frames = length and equals end exactly when frames = 0. Example: start 1, end 2,
                // length 4 gives 1.25, 1.5, 1.75, 2 over four frames.
                this.target.ScaleX = (this.startX - this.endX) * this.frames / this.length + this.endX;
                this.target.ScaleY = (this.startY - this.endY) * this.frames / this.length + this.endY;
                // Stops after the final frame, or as soon as the target is no longer Alive.
                if (!this.target.Alive || this.frames == 0)
                {
                    this.Exit(0);
                }
            }
        }
        /// <summary>
        /// 任意のタスクを回すタスク
        /// </summary>
        public class RotaterBySpeed : Task
        {
            DrawableTask target;
            int frames;
            double speedCW;

            internal RotaterBySpeed(DrawableTask target, int frames, double speedCW)
            {
                this.target = target;
                this.frames = frames;
                this.speedCW = speedCW;
            }

            public override void Internal()
            {
                // Adds speedCW to the angle each frame and exits after frames updates. With frames
                // of zero or less, the count never reaches zero, so the task runs until the target
                // stops being Alive.
                --this.frames;
                this.target.Angle += this.speedCW;
                if (!this.target.Alive || this.frames == 0)
                {
                    this.Exit(0);
                }
            }
        }
        /// <summary>
        /// 任意のタスクを指定角度へ回すタスク
        /// </summary>
        public class RotaterByDestination : Task
        {
            DrawableTask target;
            double end, start;
            int frames, length;

            internal RotaterByDestination(DrawableTask target, int frames, double destangle)
            {
                this.target = target;
                this.length = this.frames = frames;
                this.end = destangle;
            }

            public override void Initialize()
            {
                this.start = this.target.Angle;
                if (this.frames <= 0)
                {
                    this.target.Angle = this.end;
                    this.Exit(0);
                }
            }

            public override void Internal()
            {
                --this.frames;
                // Uses the same countdown interpolation as the scaler, in doubles; the angle is
                // not wrapped, so moving from 0 to 2 spins two full turns.
                this.target.Angle = (this.start - this.end) * this.frames / this.length + this.end;
                if (!this.target.Alive || this.frames == 0)
                {
                    this.Exit(0);
                }
            }
        }
        /// <summary>
        /// 任意のタスクを指定位置まで移動させるタスク
        /// </summary>
        public class TranslaterByDestination : Task
        {
            DrawableTask target;
            Point end, start;
            int frames, length;

            internal TranslaterByDestination(DrawableTask target, int frames, Point destination)
            {
                this.target = target;
                this.length = this.frames = frames;
                this.end = destination;
            }

            public override void Initialize()
            {
                this.start = this.target.Location;
                if (this.frames <= 0)
                {
                    this.target.Location = this.end;
                    this.Exit(0);
                }
            }

            public override void Internal()
            {
                --this.frames;
                // Integer arithmetic truncates toward zero at each step. Example: start X 0, end X
                // 10, length 3: frames 2 gives -20/3 = -6, so X is 4; frames 1 gives -10/3 = -3,
                // so X is 7; frames 0 gives X 10.
                this.target.Location =
                    new Point((this.start.X - this.end.X) * this.frames / this.length + this.end.X,
                        (this.start.Y - this.end.Y) * this.frames / this.length + this.end.Y);
                if (!this.target.Alive || this.frames == 0)
                {
                    this.Exit(0);
                }
            }
        }
        /// <summary>
        /// 任意のタスクを徐々に移動させるタスク
        /// </summary>
        public class TranslaterBySpeed : Task
        {
            private DrawableTask target;
            private int frames;
            private int speedX;
            private int speedY;

            /// <summary>
            /// Moves the target by (speedX, speedY) each frame for frames updates; for example,
            /// frames 3 with speed (2, -1) moves it by (6, -3) in total.
            /// </summary>
            internal TranslaterBySpeed(DrawableTask target, int frames, int speedX, int speedY)
            {
                this.target = target;
                this.frames = frames;
                this.speedX = speedX;
                this.speedY = speedY;
            }

            public override void Internal()
            {
                --this.frames;
                // Point is a value type, so it is copied out, offset and written back; calling
                // Offset on the property's result directly would change only a copy.
                Point location = this.target.Location;
                location.Offset(this.speedX, this.speedY);
                this.target.Location = location;
                if (!this.target.Alive || this.frames == 0)
                {
                    this.Exit(0);
                }
            }
        }
        /// <summary>
        /// 任意のタスクを徐々に不透明化/透明化させるタスク
        /// </summary>
        public class FaderByDestination : Task
        {
            DrawableTask target;
            int frames;
            int length;
            int start, end;

            internal FaderByDestination(DrawableTask target, int frames, int end)
            {
                this.target = target;
                this.length = this.frames = frames;
                this.end = end;
            }

            public override void Initialize()
            {
                this.start = this.target.Alpha;
                if (this.frames <= 0)
                {
                    this.target.Alpha = end;
                    this.Exit(0);
                }
            }

            public override void Internal()
            {
                --this.frames;
                // Example: start 0, end 255, length 4 gives alpha 64, 128, 192 and then exactly
                // 255.
                this.target.Alpha = (this.start - this.end) * this.frames / this.length + this.end;
                if (!this.target.Alive || this.frames == 0)
                {
                    this.Exit(0);
                }
            }
        }
    }
}
