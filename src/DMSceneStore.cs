/*
 * A lazily created shared store that maps string keys to any object and starts empty.
 */
using System.Collections.Generic;

public class DMSceneStore
{
	private static DMSceneStore _instance;
	public static DMSceneStore instance
	{
		get
		{
			if (_instance == null)
				_instance = new DMSceneStore();
			return _instance;
		}
	}

	public IDictionary<string, object> keyStore = new Dictionary<string, object>();
}
