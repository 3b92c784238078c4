// Stands in for PlayMaker's FsmVariables: an FSM's named variables; a name looked up the first time is created.
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
	public class FsmVariables
	{
		private readonly Dictionary<string, NamedVariable> variables = new Dictionary<string, NamedVariable>();

		public FsmGameObject FindFsmGameObject(string name)
		{
			return Find<FsmGameObject>(name);
		}

		public FsmBool FindFsmBool(string name)
		{
			return Find<FsmBool>(name);
		}

		private T Find<T>(string name) where T : NamedVariable, new()
		{
			NamedVariable variable;
			if (!variables.TryGetValue(name, out variable))
			{
				variable = new T { Name = name, UseVariable = true };
				variables[name] = variable;
			}
			return variable as T;
		}
	}
}
