// Stand-in for the PlayMaker state-machine plug-in (HutongGames.PlayMaker, PlayMakerFSM, the hashtable proxy):
// no states or transitions run; an FSM enters the actions that the host hands it and keeps the events it receives.
using System;
using System.Collections;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public enum ActionCategory { Application, Array, Color, Web }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActionCategoryAttribute : Attribute
    {
        public ActionCategoryAttribute(ActionCategory category) { }
        public ActionCategoryAttribute(string category) { }
    }

    public class FsmVar<T>
    {
        public T Value;
    }

    public class FsmString : FsmVar<string> { }
    public class FsmInt : FsmVar<int> { }
    public class FsmFloat : FsmVar<float> { }
    public class FsmBool : FsmVar<bool> { }
    public class FsmColor : FsmVar<Color> { }
    public class FsmGameObject : FsmVar<GameObject> { }
    public class FsmOwnerDefault { }

    public class FsmEvent
    {
        public readonly string Name;
        public FsmEvent(string name) => Name = name;
    }

    public class FsmVariables
    {
        public static FsmVariables GlobalVariables { get; } = new FsmVariables();
        readonly Dictionary<string, object> variables = new Dictionary<string, object>();

        /// <summary>
        /// An undefined name makes and keeps an empty variable here, where PlayMaker gives null.
        /// </summary>
        T Get<T>(string name) where T : new()
        {
            if (!variables.TryGetValue(name, out object variable)) variables[name] = variable = new T();
            return (T)variable;
        }

        public FsmString GetFsmString(string name) => Get<FsmString>(name);
        public FsmBool GetFsmBool(string name) => Get<FsmBool>(name);
        public FsmFloat GetFsmFloat(string name) => Get<FsmFloat>(name);
    }

    public class Fsm
    {
        public PlayMakerFSM Owner;
        public void Event(FsmEvent fsmEvent) => Owner.SendEvent(fsmEvent.Name);
    }

    public abstract class FsmStateAction
    {
        public Fsm Fsm { get; internal set; }
        public bool Finished { get; private set; }
        public virtual void Reset() { }
        public virtual void OnEnter() { }
        public void Finish() => Finished = true;
        public Coroutine StartCoroutine(IEnumerator routine) => Fsm.Owner.StartCoroutine(routine);
    }
}

public class PlayMakerFSM : MonoBehaviour
{
    public FsmVariables FsmVariables { get; } = new FsmVariables();
    public Fsm Fsm { get; }
    public List<string> Events { get; } = new List<string>();

    public PlayMakerFSM() => Fsm = new Fsm { Owner = this };

    /// <summary>
    /// Only stores the name, in order of arrival, where PlayMaker would use the event to make a
    /// transition.
    /// </summary>
    public void SendEvent(string eventName) => Events.Add(eventName);

    // The host's way in: PlayMaker gives an action its Fsm, then enters it.
    public void Enter(FsmStateAction action)
    {
        action.Fsm = Fsm;
        action.OnEnter();
    }
}

public class PlayMakerHashTableProxy : MonoBehaviour
{
    public Hashtable _hashTable = new Hashtable();
}
