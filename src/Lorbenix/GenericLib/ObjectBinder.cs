/*
 * Holds two mutable value holders built through a static Create: DTuple with two items of one
 * type, DPair with two types, each printed as A|B.
 */
namespace Lorbenix.GenericLib
{
	/// <summary>
	/// Summary description for ObjectBinder.
	/// </summary>
	public class DTuple<T>
	{
		private T mA;
		private T mB;

		public static DTuple<T> Create(T inA, T inB)
		{
			return new DTuple<T>() { mA = inA, mB = inB };
		}

		public T A
		{
			get { return mA; }
			set { mA = value; }
		}
		public T B
		{
			get { return mB; }
			set { mB = value; }
		}
		
		public override string ToString()
		{
			// Both items are dereferenced, so a null item throws here.
			return this.mA.ToString() + "|" + this.mB.ToString();
		}
	}

	public class DPair<T, W>
	{
		private T mA;
		private W mB;

		public static DPair<T, W> Create(T inA, W inB)
		{
			return new DPair<T, W>() {mA = inA, mB = inB };
		}

		public T A
		{
			get { return this.mA; }
			set { this.mA = value; }
		}
		public W B
		{
			get { return this.mB; }
			set { this.mB = value; }
		}

		public override string ToString()
		{
			return this.mA.ToString() + "|" + this.mB.ToString(); 
		}
	}

}
