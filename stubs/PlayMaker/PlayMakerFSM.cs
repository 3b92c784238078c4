// Stands in for PlayMaker's PlayMakerFSM: the component holding one Fsm, updated by the engine's frame loop.
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
	private Fsm fsm;

	public Fsm Fsm
	{
		get
		{
			if (fsm == null || fsm.Owner != this) fsm = new Fsm { Owner = this, Name = fsm == null ? "FSM" : fsm.Name };
			return fsm;
		}
	}

	public string FsmName
	{
		get { return Fsm.Name; }
		set { Fsm.Name = value; }
	}

	public FsmVariables FsmVariables { get { return Fsm.Variables; } }

	public void SendEvent(string eventName)
	{
		Fsm.Event(eventName);
	}

	public static PlayMakerFSM FindFsmOnGameObject(GameObject go, string fsmName)
	{
		if (go == null) return null;
		foreach (var fsm in go.GetComponents<PlayMakerFSM>())
		{
			if (fsm.FsmName == fsmName) return fsm;
		}
		return null;
	}

	void Update()
	{
		Fsm.Update();
	}
}
