// Stands in for Unity's engine API: UnityEngine.Behaviour (a component that can be enabled or disabled).
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (value == m_enabled)
					return;
				m_enabled = value;
				if (this is MonoBehaviour mb && !destroyed && gameObject.live && mb.awoken)
					StandInLoop.Send(mb, value ? "OnEnable" : "OnDisable");
			}
		}
	}
}
