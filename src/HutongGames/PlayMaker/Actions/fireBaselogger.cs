/*
 * Defines a PlayMaker state action, listed under the firebase category, whose public fields give a
 * logger name, a parameter string and three enum choices that can be set per state; Reset returns
 * the three enum choices to none.
 */
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
// action may grouped into categories within the PlayMaker UI
    [ActionCategory("firebase")]      
    public class fireBaselogger : FsmStateAction
    {
            public FsmString loggerName;
            public FsmString loggerParam;
            /// <summary>
            /// enSub holds an eExtras value, while enType holds an esubExtras value.
            /// </summary>
            public eExtras enSub;
            public esubExtras enType;
            public eType curType;
        

        public enum eExtras
        {
            none,
            moreapp,
            typeBase,
            typeChoice
        }


        public enum eType
        {
            none,
            BackgroundColor,
            Stylist,
            Adjustment
        }

        public enum esubExtras
        {
            none,
            scene_OldStyle,
            scene_NewStyle,
            ratio_HD,
            ratio_Square
        }

        /// <summary>
        /// Only the three enum fields are reset here; loggerName and loggerParam keep whatever
        /// values they had.
        /// </summary>
        public override void Reset() 
        {
            enSub = eExtras.none;
            enType = esubExtras.none;
            curType = eType.none;
        }

        public override void OnEnter() 
        {
          
        }

    }
}
