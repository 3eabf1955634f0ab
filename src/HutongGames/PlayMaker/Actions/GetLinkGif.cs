/*
 * PlayMaker action under the "gif" category that does no work and finishes as soon as its state is
 * entered.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("gif")]
	public class GetLinkGif : FsmStateAction
	{
		public GetLinkGif()
		{
		}

		public override void OnEnter()
		{
			// Marks this action finished at once, so it never keeps the state waiting.
			base.Finish();
		}
	}
}
