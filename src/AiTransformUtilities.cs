/*
 * Static Transform helpers that reset chosen local position, rotation and scale, walk up the
 * parent chain for a component, and search down the hierarchy by name or by component type. The
 * upward searches start at the parent, so the starting transform itself is never checked. The
 * downward searches recurse through children in sibling order.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Управление трансформом.
/// </summary>
public static class AiTransformUtilities
{
	/// <summary>
	/// Сбросить трансформ.
	/// </summary>
	public static void ResetTransform(this Transform transform, TRSFlags copyOption = TRSFlags.TRS)
	{
		// Each flag is tested with a bitwise AND, so TRSFlags.R | TRSFlags.S resets rotation and
		// scale and leaves local position as it is. The reset values are relative to the parent.
		if ((copyOption & TRSFlags.T) != 0)
		{
			transform.localPosition = Vector3.zero;
		}
		if ((copyOption & TRSFlags.R) != 0)
		{
			transform.localRotation = Quaternion.identity;
		}
		if ((copyOption & TRSFlags.S) != 0)
		{
			transform.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// Проверка на наличие родительский компонент.
	/// </summary>
	public static T HasParent<T>(Transform transform)
		where T : Component
	{
		var res = default(T);
		// The increment step reads the component before moving up, so the loop stops on the
		// nearest ancestor that has T. It returns null once the root is passed without a match.
		for (var parent = transform.parent;
			 parent != null && res == null;
			 res = parent.GetComponent<T>(), parent = parent.parent)
		{ }
		return res;
	}

	/// <summary>
	/// Проверка на наличие родительский компонент, для которого не выполняется логическое выражение.
	/// </summary>
	public static T HasParent<T>(Transform transform, System.Func<T, bool> match)
		where T : MonoBehaviour
	{
		var res = default(T);
		for (var parent = transform.parent;
			 parent != null;
			 parent = parent.parent)
		{
			// An ancestor whose component satisfies match is skipped and the search keeps
			// climbing. The first component for which match returns false is returned; if there is
			// none, the result is null.
			res = parent.GetComponent<T>();
			if (res != null)
			{
				if (match(res))
				{
					res = default(T);
				}
				else
				{
					return res;
				}
			}
		}
		return res;
	}

	/// <summary>
	/// Найти стандартными средствами.
	/// </summary>
	public static Transform FindChildInHierarhy(this Transform transform, string name)
	{
		// Direct children are checked first. Then each child's subtree is searched in turn, depth
		// first, until a match is found.
		var childTransform = transform.FindChild(name);
		for (int i = 0, c = transform.childCount;
			 i < c && childTransform == null;
			 childTransform = FindChildInHierarhy(transform.GetChild(i), name), i++)
		{ }
		return childTransform;
	}

	/// <summary>
	/// Все дочерние.
	/// </summary>
	public static List<T> FindAllChilds<T>(Transform root)
		where T : Component
	{
		// Each level adds its direct children's components before descending. For root → A → A1
		// and root → B the order is A, B, A1. The root's own component and any second T on a child
		// are not included.
		List<T> result = new List<T>();
		var count = root.childCount;
		for (var i = 0; i < count; ++i)
		{
			var child = root.GetChild(i);

			var component = child.GetComponent<T>();
			if (component != null)
			{
				result.Add(component);
			}
		}
		for (var i = 0; i < count; ++i)
		{
			var child = root.GetChild(i);

			result.AddRange(FindAllChilds<T>(child));
		}

		return result;
	}
}
