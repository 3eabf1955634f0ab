/*
 * A PlayMaker action, listed under the Array category, that finishes immediately on entering its
 * state without doing any work.
 */
using System;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Array)]
	public class CreatHashtable : FsmStateAction
	{
		public CreatHashtable()
		{
		}

		public override void OnEnter()
		{
			base.Finish();
		}
	}
}
