/*
 * Posts a form holding the package ID to the configured URL when the state is entered, reads the
 * reply as an integer version, and stores it in versionNew. It then fires updateNow if that
 * version is higher than versionOld, noUpdate otherwise, or failed on a network error.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory((ActionCategory)37)]
    public class checkUpdate : FsmStateAction
    {
        public override void OnEnter()
        {            
          // The request runs as a coroutine, so the state stays active until one of the three
          // events fires.
          base.StartCoroutine(this.checkversion());
        }

        private IEnumerator checkversion()
        { 
            WWWForm form = new WWWForm();
            form.AddField("PackageID", packID.Value);
            using var www = UnityWebRequest.Post(urlPost.Value, form);
             
            yield return www.Send(); 
            if (www.isNetworkError)
            {
                Fsm.Event(failed);
            }
            else
            {
                // If the reply is not an integer, TryParse leaves version at 0, which usually ends
                // in noUpdate. For example, a reply of "5" against versionOld 3 fires updateNow.
                Int32.TryParse(www.downloadHandler.text, out int version);
                versionNew.Value = version;
                Debug.Log(www.downloadHandler.text +" "+versionNew.Value);
                yield return versionNew.Value;
                if (versionNew.Value > versionOld.Value)
                {
                    Fsm.Event(updateNow);
                }
                else
                {
                    Fsm.Event(noUpdate);
                }
            }
        }

        private FsmOwnerDefault owner;
        public FsmString urlPost;
        public FsmString packID;
        public FsmInt versionOld;
        public FsmInt versionNew;
        public FsmEvent updateNow;
        public FsmEvent noUpdate;
        public FsmEvent failed;
    }
}
