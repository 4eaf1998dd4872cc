namespace PELMEDEX.Collections {
	using System.Collections;

	/// <summary>
	/// A collection of <see cref="Expression" /> objects.
	/// </summary>
	public sealed class ExpressionCollection : CollectionBase {
		/// <summary>
		/// Initializes a new instance of the <see cref="ExpressionCollection"/> class.
		/// </summary>
		/// <param name="holeFilterExpression">The hole filter expression.</param>
		public ExpressionCollection(string holeFilterExpression) {
			SplitFilter(holeFilterExpression);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ExpressionCollection"/> class.
		/// </summary>
		public ExpressionCollection() {
		}

		/// <summary>
		/// Splits the filter.
		/// </summary>
		/// <param name="holeFilterExpression">The hole filter expression.</param>
		public void SplitFilter(string holeFilterExpression) {
			// A null filter throws when Length is read.
			int start = 0;

			// Split the filter by each 'hole' (area within the filter
			// between 'AND' and 'OR' keywords).
			for (int p = 4; p <= holeFilterExpression.Length - 1; p++) {
				// p is the index just past a candidate keyword; these checks keep p - 5 inside the
				// string and never before start. The match ignores case but needs spaces on both
				// sides.
				if (p >= 5 && p - 5 >= start
					&& holeFilterExpression.Substring(p - 5, 5).ToUpper() == " AND ") {
					// The piece excludes the keyword, and start moves past it. Example: for "a=1
					// AND name='x'", p = 8 adds "a=1", and the final add takes "name='x'".
					Add(new Expression(holeFilterExpression.Substring(start, p - start - 5)));
					start = p;
				} else if (p - 4 >= start && holeFilterExpression.Substring(p - 4, 4).ToUpper() == " OR ") {
					Add(new Expression(holeFilterExpression.Substring(start, p - start - 4)));

					start = p;
				}
			}

			// Add the final hole.
			Add(new Expression(holeFilterExpression.Substring(start)));
		}

		/// <summary>
		/// Returns an item from the collection.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns></returns>
		public Expression Item(int index) {
			// The appropriate item is retrieved from the List object and
			// explicitly cast to the Expression type, then returned to the 
			// caller.
			return (Expression)List[index];
		}

		/// <summary>
		/// Adds the specified value to the collection.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		public int Add(Expression value) {
			return List.Add(value);
		}

		/// <summary>
		/// Removes the specified value from the collection.
		/// </summary>
		/// <param name="value">The value.</param>
		public void Remove(Expression value) {
			List.Remove(value);
		}
	}
}
