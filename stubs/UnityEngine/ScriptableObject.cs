// Stand-in for UnityEngine.ScriptableObject: a data asset object. CreateInstance runs Awake and OnEnable,
// and fills its empty serialized arrays, lists and strings as the engine would.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			if (type == null || type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type))
				return null;
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			FieldRules.FillPlaceholders(so);
			Player.CallMessage(so, "Awake");
			Player.CallMessage(so, "OnEnable");
			return so;
		}

		public static ScriptableObject CreateInstance(string className)
		{
			return CreateInstance(FieldRules.FindType(className));
		}
	}
}
