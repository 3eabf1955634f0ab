/*
 * Builds a color from the hue, saturation and value floats once, when the state is entered, and
 * stores it in outputColor.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Color)]
    public class ColorBrightness : FsmStateAction
    {
        public FsmColor inputColor;
        public FsmColor outputColor;

        public FsmFloat h;
        public FsmFloat s;
        public FsmFloat v;

        public override void OnEnter()
        {
            // Unity reads each component on a 0 to 1 scale, so 0, 1, 1 gives pure red.
            outputColor.Value = Color.HSVToRGB(h.Value, s.Value, v.Value);
            // Finishing here means later changes to h, s or v have no effect until the state is
            // entered again.
            Finish();
        }
    }
}
