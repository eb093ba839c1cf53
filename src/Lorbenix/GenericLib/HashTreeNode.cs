using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Net20;

namespace Lorbenix.GenericLib
{
	/// <summary>
	/// Summary description for HashTreeNode.
	/// </summary>
	[Serializable]
	public class HashTreeNode<T> : IEnumerable<HashTreeNode<T>>
	{
		/// <summary>
		/// Set once in the constructor and never changed; it is also this node's key in the
		/// parent's child dictionary.
		/// </summary>
		private readonly T _value;

		/// <summary>
		/// Reverses Serialize: the string must be Base64 of a BinaryFormatter stream whose root is
		/// a HashTreeNode of the same T, otherwise the cast or the binder throws.
		/// </summary>
		public static HashTreeNode<T> CreateFromString(string inValue)
		{
			byte[] data = Convert.FromBase64String(inValue);
			using (MemoryStream ms = new MemoryStream(data))
			{
				BinaryFormatter bf = new BinaryFormatter();
				// Without this binder any type named in the stream would be loaded; the binder
				// lets through only the types listed in IsAllowed.
				bf.Binder = new TreeBinder();

				return (HashTreeNode<T>)bf.Deserialize(ms);
			}
		}

		/// <summary>
		/// Restricts deserialization to the types a tree is built of.
		/// </summary>
		private sealed class TreeBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				// Type.GetType with false returns null for an unknown name, and that is turned
				// into a SerializationException.
				Type type = Type.GetType(typeName + ", " + assemblyName, false);
				if (type == null || !IsAllowed(type))
				{
					throw new SerializationException("Type not allowed: " + typeName);
				}
				return type;
			}

			private static bool IsAllowed(Type type)
			{
				// T is allowed even if it is not in the fixed list, so tree values of any
				// serializable T still load.
				if (type == typeof(T))
				{
					return true;
				}
				if (type.IsArray)
				{
					return IsAllowed(type.GetElementType());
				}
				// Every generic argument is checked first, so a dictionary of an unlisted type is
				// refused even though the namespace rule below would allow it.
				if (type.IsGenericType)
				{
					foreach (Type arg in type.GetGenericArguments())
					{
						if (!IsAllowed(arg))
						{
							return false;
						}
					}
					type = type.GetGenericTypeDefinition();
				}
				// The namespace rule admits any System.Collections.Generic type, which covers the
				// child dictionary and its comparer.
				return type == typeof(HashTreeNode<>) || type.IsPrimitive || type.IsEnum
					|| type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
					|| type == typeof(TimeSpan) || type == typeof(Guid) || type == typeof(Nullable<>)
					|| type.Namespace == "System.Collections.Generic";
			}
		}


		/// <summary>
		/// Writes the whole subtree from this node, and the Parent chain above it as well, because
		/// Parent is a serialized field.
		/// </summary>
		public string Serialize()
		{
			using (MemoryStream ms = new MemoryStream())
			{
				BinaryFormatter bf = new BinaryFormatter();
				bf.Serialize(ms, this);
				return Convert.ToBase64String(ms.ToArray());
			}
		}
		/// <summary>
		/// My children.
		/// </summary>
		private readonly Dictionary<T, HashTreeNode<T>> _children = new Dictionary<T, HashTreeNode<T>>();

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="value">node value.</param>
		public HashTreeNode(T value)
		{
			_value = value;
		}

		/// <summary>
		/// Indexer for children nodes.
		/// </summary>
		public HashTreeNode<T> this[T inKey]
		{
			get
			{
				// Throws KeyNotFoundException for a missing key; TryGetChild is the non-throwing
				// form.
				return _children[inKey];
			}
		}

		public bool TryGetChild(T inKey, out HashTreeNode<T> outChild)
		{
			return _children.TryGetValue(inKey, out outChild);
		}

		public int ChildCount
		{
			get
			{
				return _children.Count;
			}
		}

		/// <summary>
		/// Parent of node.
		/// </summary>
		public HashTreeNode<T> Parent { get; private set; }

		/// <summary>
		/// Value of node.
		/// </summary>
		public T Value
		{
			get
			{
				return _value;
			}
		}

		/// <summary>
		/// Add child node.
		/// </summary>
		/// <param name="value">value of child.</param>
		public HashTreeNode<T> AddChild(T value)
		{
			HashTreeNode<T> child;
			// A value is added only once; adding a duplicate returns the node that already exists,
			// so its children are kept.
			if (!_children.TryGetValue(value, out child))
			{
				child = new HashTreeNode<T>(value);
				child.Parent = this;
				_children[value] = child;
			}

			return child;
		}

		/// <summary>
		/// Removes child node.
		/// </summary>
		/// <param name="node">node to remove.</param>
		public bool RemoveChild(HashTreeNode<T> node)
		{
			// Removes by value alone, so a different node holding an equal value is removed just
			// the same. Parent is not cleared.
			return _children.Remove(node._value);
		}

		/// <summary>
		/// Traversal method. Method for each node received as delegate with
		/// user defined logic. If false is returned from the call to method
		/// traversion process stops and function returns false.
		/// </summary>
		/// <param name="action">method called for each node.</param>
		/// <returns>function returns false if traverion wasn't completed.</returns>
		public bool Traverse(Func20<T, bool> action)
		{
			// Pre-order: the node itself is visited before its children, and a false result skips
			// the children.
			bool result = action(this.Value);
			if (result)
			{
				foreach (var item in _children.Values)
				{
					result = item.Traverse(action);
					if (!result)
					{
						break;
					}
				}
			}

			return result;
		}

		public void TraverseTrim(Func20<T, bool> inFunc)
		{
			// A matching node with a parent is cut off along with its whole subtree. The root is
			// never removed; a matching root only goes on to its children.
			if (inFunc(this.Value))
			{
				if (this.Parent != null)
				{
					this.Parent.RemoveChild(this);
					return;
				}
			}

			// Iterates over a copy, because the recursive call removes entries from _children.
			foreach (var item in new List<HashTreeNode<T>>(_children.Values))
			{
				item.TraverseTrim(inFunc);
			}
		}

		/// <summary>
		/// Each path starts with this node's value. A root with no children yields the single path
		/// [root].
		/// </summary>
		public IEnumerable<List<T>> GetAllPaths()
		{
			List<T> subPath = new List<T>();
			subPath.Add(this.Value);
			if (this.ChildCount == 0)
			{
				yield return subPath;
			}
			foreach (List<T> childPath in this.GetAllPathsInner(subPath))
			{
				yield return childPath;
			}
		}

		/// <summary>
		/// Every yield hands out the same shared list, which is changed again afterwards; a caller
		/// that keeps a path must copy it before moving on.
		/// </summary>
		IEnumerable<List<T>> GetAllPathsInner(List<T> inList)
		{
			foreach (var item in new List<HashTreeNode<T>>(_children.Values))
			{
				inList.Add(item.Value);
				if (item.ChildCount == 0)
				{
					yield return inList;
				}
				foreach (List<T> childpath in item.GetAllPathsInner(inList))
				{
					yield return childpath;
				}
				// Backtracks: removes this child's value before the next sibling is added.
				inList.RemoveAt(inList.Count - 1);
			}
		}

		/// <summary>
		/// Existing prefixes are reused. An empty path adds nothing.
		/// </summary>
		public void AddPath(ICollection<T> inPath)
		{
			HashTreeNode<T> currNode = this;
			foreach (var item in inPath)
			{
				currNode = currNode.AddChild(item);
			}
		}

		public bool RemovePath(ICollection<T> inPath)
		{
			bool retVal = true;
			HashTreeNode<T> currNode = this;
			foreach (var item in inPath)
			{
				// On failure currNode becomes null through the out parameter, which is why the
				// loop stops here.
				if (!currNode.TryGetChild(item, out currNode))
				{
					retVal = false;
					break;
				}
			}

			// If we successfully reversed path traversal, try to trim from current node up to root
			if (retVal == true)
			{
				// Removes the end node and then each ancestor left with no children, up to the
				// first one that still has other children. The end node's own subtree goes with
				// it.
				HashTreeNode<T> parentNode = currNode.Parent;
				while (parentNode != null)
				{
					// Just trim isolated nodes
					parentNode.RemoveChild(currNode);
					// Stop at first parent that has more than one child
					if (parentNode.ChildCount == 0)
					{
						currNode = parentNode;
						parentNode = parentNode.Parent;
					}
					else
					{
						parentNode = null;
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// True for any prefix of an existing path, not only for a full path down to a leaf. An
		/// empty path returns true.
		/// </summary>
		public bool HasPath(ICollection<T> inPath)
		{
			bool retVal = true;
			HashTreeNode<T> currNode = this;
			foreach (var item in inPath)
			{
				if (!currNode.TryGetChild(item, out currNode))
				{
					retVal = false;
					break;
				}
			}
			return retVal;
		}
		
		public bool HasIntersectingPath(ICollection<T> inPath)
		{
			bool retVal = false;
			// Tries each start index in turn until one matches; because of the loop order, the
			// call made after index i is checked is for that same index i.
			for (int i = 0; !retVal && i < inPath.Count; retVal = HasIntersectingPath(inPath, i), i++) ;
			return retVal;
		}
		/// <summary>
		/// Walks the tree from the root, skipping path elements that are not children of the
		/// current node. True once a leaf is reached, so the matched elements do not have to be
		/// next to each other in the path.
		/// </summary>
		private bool HasIntersectingPath(ICollection<T> inPath, int inStartIndex)
		{
			HashTreeNode<T> currNode = this;
			HashTreeNode<T> nextNode = null;
			var enumerator = inPath.GetEnumerator();

			// Move to start index
			for (int i = 0 ; i < inStartIndex ; i++)
				enumerator.MoveNext();

			// Advancing past the end on the first loop simply makes MoveNext return false here.
			while (enumerator.MoveNext())
			{
				if(currNode.TryGetChild(enumerator.Current, out nextNode))
				{
					currNode = nextNode;
					if(currNode.ChildCount == 0)
					{
						// Reached end of tree
						return true;
					}
				}
			}

			return false;
		}

		public IEnumerator<HashTreeNode<T>> GetEnumerator()
		{
			// A copy is taken so the tree can be changed during enumeration.
			List<HashTreeNode<T>> clone = new List<HashTreeNode<T>>(_children.Values);
			foreach (var item in clone)
			{
				yield return item;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
