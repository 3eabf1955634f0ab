/*
 * On entering its state, copies the string variable's current value to the clipboard, then
 * finishes at once.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Application)]
	public class CopyClipboard : FsmStateAction
	{
		public override void OnEnter()
		{
			UniClipboard.SetText(this.textCopy.Value);
			base.Finish();
		}
		/// <summary>
		/// Read only on state entry, so later changes apply the next time the state is entered.
		/// </summary>
		public FsmString textCopy;
	}
}
