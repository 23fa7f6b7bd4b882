using System;
using System.Text;

namespace RenvaLor
{
	/// <summary>
	/// Структура, описывающая линк, который определяет начало или конец
	/// словосочетания со словом from в словосочетании со словом to.
	/// </summary>
	public class TLink : ICloneable
	{
		/// <summary>
		/// Начальное слово для словосочетания.
		/// </summary>
		public int from;
		/// <summary>
		/// Конечное слово для словосочетания.
		/// </summary>
		public int to;
		/// <summary>
		/// <p>true - слово from находится справа от to.</p>
		/// <p>false - слово from находится слева от to.</p>
		/// </summary>
		public bool backlink;

		/// <summary>
		/// <p>true - определяет словосочетание типа SUB_&lt;backlink&gt;, &lt;forwardlink&gt;_OBJ0 для предложения.</p>
		/// <p>false - определяет словосочетание типа SUB_&lt;backlink&gt;, &lt;forwardlink&gt;_OBJ1 для предложения.</p>
		/// </summary>
		public bool forwardlink;

		/// <summary>
		/// Returns a shallow copy; all four fields are value types, so the copy is fully
		/// independent of the original.
		/// </summary>
		public object Clone()
		{
			return MemberwiseClone();
		}

		/// <summary>
		/// -1 in both ends marks a link not yet bound to any word; both flags start false.
		/// </summary>
		public TLink()
		{
			this.from = -1;
			this.to = -1;
		}

		public TLink(int f, int t, bool back, bool forw)
		{
			this.from = f;
			this.to = t;
			this.backlink = back;
			this.forwardlink = forw;
		}

		/// <summary>
		/// Two links are equal only when both ends and both direction flags match.
		/// </summary>
		public static bool operator ==(TLink rhs1, TLink rhs2)
		{
			return (rhs1.from == rhs2.from) && 
				(rhs1.to == rhs2.to) && 
				(rhs1.backlink == rhs2.backlink) && 
				(rhs1.forwardlink == rhs2.forwardlink);
		}

		public override bool Equals(object o)
		{
			return this == (TLink)o;
		}

		/// <summary>
		/// Only the two ends feed the hash, so links differing just in flags share a bucket;
		/// 2-&gt;5 and 5-&gt;2 both hash to 7.
		/// </summary>
		public override int GetHashCode()
		{
			return from.GetHashCode() + to.GetHashCode();
		}

		public static bool operator !=(TLink rhs1, TLink rhs2)
		{
			return !(rhs1 == rhs2);
		}

		/// <summary>
		/// Produces "from-&gt;to-&gt;backlink", e.g. "3-&gt;7-&gt;True"; forwardlink is left out of
		/// the text.
		/// </summary>
		public override string ToString()
		{
			StringBuilder tmp = new StringBuilder();
			tmp.Append(from);
			tmp.Append("->");
			tmp.Append(to);
			tmp.Append("->");
			tmp.Append(backlink);
			return tmp.ToString();
		}
	}
}
