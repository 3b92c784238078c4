// Stands in for PlayMaker's RequiredField attribute (editor check only).
using System;

namespace HutongGames.PlayMaker
{
	public class RequiredFieldAttribute : Attribute
	{
	}
}
