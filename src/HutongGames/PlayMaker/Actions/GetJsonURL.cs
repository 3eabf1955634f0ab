using HutongGames.PlayMaker;

using UnityEngine;
using UnityEngine.Networking;

using SimpleJSON;
using System.Collections;

namespace HutongGames.PlayMaker.Actions
{    

	/// <summary>
	/// Rebuilds the button list under targetParent from a JSON array at inputUrl, then sends done,
	/// or fail on a network error.
	/// </summary>
	[ActionCategory(ActionCategory.Web)]
	public class GetJsonURL : FsmStateAction
	{
		public FsmString inputUrl;
		public FsmString result;
		public FsmEvent done;
		public FsmEvent fail;
		public PlayMakerHashTableProxy nameApp;
		public PlayMakerHashTableProxy iconURL;

		string appName;
		string appID;
		string appIcon;
		
		public FsmGameObject targetParent;
		public FsmGameObject prefabButton;

		
		public override void OnEnter()
		{
			StartCoroutine( getURLJSON () );
		}
		


		IEnumerator getURLJSON()
		{



			//Destroy All GameObjects
			foreach (Transform child in targetParent.Value.transform) {
				// Destroy is deferred to the end of the frame, so the old buttons still exist
				// while this coroutine runs.
				Object.Destroy (child.gameObject);
			}


			nameApp._hashTable.Clear ();

			using (UnityWebRequest request = UnityWebRequest.Get( inputUrl.Value ))
			{
				yield return request.Send ();

				if (request.isNetworkError) {
					Debug.Log (request.error);
					Fsm.Event (fail);
				}else {

					Debug.Log (request.downloadHandler.text);


					var apps = JSON.Parse (request.downloadHandler.text);


					for (int i = 0; i < apps.Count; i++) {
					
					
						// SimpleJSON's ToString gives JSON text, so string values keep their
						// surrounding quotes and those are stripped.
						if (!string.IsNullOrEmpty (apps [i] ["Name"].ToString ().Replace("\"", string.Empty)) && !IsAppInstalled (apps [i] ["Package"].ToString().Replace("\"", string.Empty))) {

						GameObject button = Object.Instantiate (prefabButton.Value, targetParent.Value.transform);
						button.transform.parent = targetParent.Value.transform;
						button.GetComponent<PlayMakerFSM> ().FsmVariables.GetFsmString ("nme").Value = apps [i] ["Name"].ToString().Replace("\"", string.Empty);
						button.GetComponent<PlayMakerFSM> ().FsmVariables.GetFsmString ("des").Value = apps [i] ["Description"].ToString().Replace("\"", string.Empty);
						button.GetComponent<PlayMakerFSM> ().FsmVariables.GetFsmString ("ico").Value = apps [i] ["Icon"].ToString().Replace("\"", string.Empty);
							button.GetComponent<PlayMakerFSM> ().FsmVariables.GetFsmString ("pkg").Value = apps [i] ["Package"].ToString().Replace("\"", string.Empty);
						// Yielding a plain object waits one frame before the "y" events are sent
						// to the new button and the parent.
						yield return button;
							button.GetComponent<PlayMakerFSM> ().SendEvent ("y");
							targetParent.Value.GetComponent<PlayMakerFSM> ().SendEvent ("y");
							
						
					}
				}
					// HTTP error statuses are not network errors, so their bodies are still parsed
					// and still reach done.
					Fsm.Event (done);
			}
			
			
			}

		}




		public bool IsAppInstalledIOS(string bundleID)
		{

			return UniClipboard.IsInstalledIOS (bundleID);



		}



		/// <summary>
		/// Android only. Counts an app as installed when it has a launch intent; any exception is
		/// logged and counts as not installed.
		/// </summary>
		public bool IsAppInstalled(string bundleID)
		{
            using AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

			using AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			using AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
			Debug.Log (" ********LaunchOtherApp ");
			AndroidJavaObject launchIntent = null;
			try
			{
				launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage",bundleID);
			}catch(System.Exception e)
			{
				Debug.Log("exception"+e.Message);
			}
			launchIntent?.Dispose();

			if (launchIntent == null)
			{
				return false;
			}
            else
                return true;
            
		}
	}
	
	
}
