/*
 * Short-lived additive-blend effect that plays one frame of the shield animation per state frame,
 * at the given scale and tint, and removes itself from the map's effect list when StateFrames
 * reaches 24.
 */
using Rentanix.GameSDK.GSystem;
using Rentanix.GameSDK.Direct3D;

namespace MFiY.GObjects
{
    class GOCircleEffect : GObject
    {
        Argb color;
        double rate;
        D3DAnime anime;
        public GOCircleEffect(double rate, Argb color)
        {
            this.color = color;
            this.rate = rate;
            this.anime = Resources.Textures.LoadEffect(GSDK.D3D);
        }
        public override void Update()
        {
            if (StateFrames == 24)
                Map.RemoveEffect(this);
        }
        public override void Draw()
        {
            // Additive blending is switched on only for this draw and set back to alpha blending
            // afterwards, so objects drawn later are unaffected.
            GSDK.D3D.BlendMode = D3DBlendMode.AddBlend;
            anime[StateFrames].Draw(new System.Drawing.Point(X, Y), rate, rate, 0, (int)color.SetAlpha(0xC0));
            GSDK.D3D.BlendMode = D3DBlendMode.AlphaBlend;
        }
    }
}
