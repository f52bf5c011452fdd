using System;

using SpreadsheetGear.Advanced.Cells;
using SpreadsheetGear.Shapes;

namespace SpreadsheetGear
{
	/// <summary>
	/// Represents a custom or built-in document property stored in a
	/// collection of type <see cref="IDocumentProperties"/>.
	/// </summary>
	/// <remarks>
	/// <para>
	///		You can obtain a collection of built-in and custom document properties via
	///		<see cref="IDocument.BuiltInProperties"/> or
	///		<see cref="IDocument.CustomProperties"/>.
	/// </para>
	/// </remarks>
	internal class DocumentProperty : IDocumentProperty
	{
		private object value;
		private readonly Workbook owner;
		private readonly int index;

		internal DocumentProperty(Workbook owner, int index)
		{
			this.owner = owner;
			this.index = index;
		}

		internal int GetIndex()
		{
			return this.index;
		}

		/// <summary>
		/// Gets the document property name.
		/// </summary>
		/// <remarks>
		/// <para>
		///		For custom properties, this value is set when the property is created and may
		///		not be changed.
		/// </para>
		/// </remarks>
		/// <exception cref="System.InvalidOperationException">
		/// Attempt to change the value of a built-in <b>Name</b>.
		/// </exception>
		string IDocumentProperty.Name
		{
			get
			{
				return this.GetName();
			}
			set
			{
				// Names come from the built-in definitions and can never be set.
				throw new System.InvalidOperationException("A built-in document property name may not be changed.");
			}
		}

		/// <summary>
		/// Gets or sets the document property value.
		/// </summary>
		/// <remarks>
		/// <para>
		///		A <see cref="System.String"/>, <see cref="System.DateTime"/>,
		///		<see cref="System.Int32"/>, <see cref="System.Double"/>, or <b>Boolean</b> must be
		///		used depending on the document property's <see cref="DocumentPropertyType"/>. The Value
		///		may be set to <b>null</b> or an empty or whitespace String in order to remove a
		///		document property value.
		/// </para>
		/// </remarks>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Value type is incompatible with <see cref="DocumentPropertyType"/>, or cannot be coerced
		/// to a <b>String</b>, <see cref="System.DateTime"/>, <see cref="System.Boolean"/>,
		/// <see cref="System.Int32"/>, or <see cref="System.Double"/>.
		/// </exception>
		object IDocumentProperty.Value
		{
			get
			{
				return this.value;
			}
			set
			{
				this.EnsureOpen();
				this.AssignValue(value);
			}
		}

		/// <summary>
		/// Gets the parent document properties.
		/// </summary>
		IDocumentProperties IDocumentProperty.Parent
		{
			get
			{
				return this.GetParent();
			}
		}

		/// <summary>
		/// Zero is a valid revision number; only negative numbers are rejected.
		/// </summary>
		internal static bool IsValidRevisionNumber(int revisionNumber)
		{
			return revisionNumber >= 0;
		}

		// <summary>
		// Validate that a revision number is a non-negative number.
		// </summary>
		// <param name="revisionNumber">Rev number to validate</param>
		// <param name="throwIfInvalid">
		// True to throw an exception if the rev number isn't valid.
		// </param>
		// <returns>True if the rev number is valid.</returns>
		internal static bool ValidateRevisionNumber(int revisionNumber, bool throwIfInvalid)
		{
			if (!IsValidRevisionNumber(revisionNumber))
			{
				if (throwIfInvalid)
					throw new ArgumentOutOfRangeException("Revision number", "Must be >= 0.");

				return false;
			}
			return true;
		}


		internal static bool TryParseRevisionNumber(string text, out int revisionNumber)
		{
			return TryParseRevisionNumber(new TextCursor(WorkbookCulture.Invariant, text), out revisionNumber);
		}

		internal static bool TryParseRevisionNumber(TextCursor cursor, out int revisionNumber)
		{
			// The whole text must be one integer with nothing after it, and it must be zero or
			// more; "12" passes while "12a" and "-1" fail.
			return cursor.TryReadInteger(out revisionNumber) && cursor.AtEnd && IsValidRevisionNumber(revisionNumber);
		}

		internal bool ValidateKind(DocumentPropertyKind kind, bool throwIfInvalid)
		{
			if (this.GetKind() != kind)
			{
				if (throwIfInvalid)
				{
					throw new System.InvalidOperationException(
						string.Format(
							"Value for '{0}' must be {1} or null.",
							this.GetName(),
							GetValueType(this.GetKind()).Name
						)
					);
				}
				return false;
			}
			return true;
		}

		internal bool ValidateValue(ref object newValue, bool throwIfInvalid)
		{
			if (newValue != null)
			{
				object obj2 = newValue;
				switch (obj2)
				{
					case string str:
						// A string is checked for kind before content; ValidateString is called
						// with true as its second argument here and in LoadValue.
						if (!this.ValidateKind(DocumentPropertyKind.Text, throwIfInvalid) || !CustomDocumentProperty.ValidateString(str, true, throwIfInvalid))
						{
							return false;
						}
						break;

					case System.DateTime time:
					{
						if (!this.ValidateKind(DocumentPropertyKind.Date, throwIfInvalid) || !CustomDocumentProperty.ValidateDate(ref time, throwIfInvalid))
						{
							return false;
						}
						// The date check may adjust the value through the ref argument; the
						// adjusted date replaces the caller's value so that is what gets stored.
						if (!time.Equals(newValue))
						{
							newValue = time;
							return true;
						}
						break;
					}
					case int revNumber:
						if (!this.ValidateKind(DocumentPropertyKind.Integer, throwIfInvalid) || !ValidateRevisionNumber(revNumber, throwIfInvalid))
						{
							return false;
						}
						break;

					// Any other type, such as bool or double, is accepted only by an Other
					// property and gets no further range check.
					default:
						return this.ValidateKind(DocumentPropertyKind.Other, throwIfInvalid);
				}
			}
			return true;
		}

		internal void AssignValue(object newValue)
		{
			// Validation throws on a bad value, so nothing is stored and no change is raised for
			// it.
			this.ValidateValue(ref newValue, true);
			if (this.StoreValue(newValue))
			{
				this.MarkChanged();
			}
		}

		internal bool StoreValue(object obj)
		{
			// Going from no value to a value raises the parent's count of set values; a null over
			// a null changes nothing and reports no change.
			if (value == null)
			{
				if (obj == null)
				{
					return false;
				}
				this.GetParent().IncrementCount();
			}
			else
			{
				if (obj == null)
				{
					// Clearing a set value lowers the parent's count, so the count tracks exactly
					// the properties whose value is non-null.
					this.GetParent().DecrementCount();
				}
				else
				{
					// An equal value counts as no change, so the workbook is not told of a change
					// that leaves the value as it was.
					if (obj.Equals(this.value))
					{
						return false;
					}
				}
			}
			this.value = obj;
			return true;
		}

		internal bool ClearValue()
		{
			if (this.value != null)
			{
				this.value = null;
				this.GetParent().DecrementCount();
				return true;
			}
			return false;
		}

		void IDocumentProperty.Delete()
		{
			this.EnsureOpen();
			// A change is raised only when there was a value to clear.
			if (this.ClearValue())
				this.MarkChanged();
		}

		internal string GetName()
		{
			// The index must lie within the built-in definition table; name and kind both come
			// from that entry.
			return BuiltinDocumentProperties.BuiltinDefinitions[this.index].Name;
		}

		internal DocumentPropertyKind GetKind()
		{
			return BuiltinDocumentProperties.BuiltinDefinitions[this.index].Type;
		}

		internal static System.Type GetValueType(DocumentPropertyKind kind)
		{
			switch (kind)
			{
				case DocumentPropertyKind.Boolean: return typeof(bool);
				case DocumentPropertyKind.Date: return typeof(DateTime);
				case DocumentPropertyKind.Double: return typeof(double);
				case DocumentPropertyKind.Integer: return typeof(int);
			}
			// Every kind not listed, Text and Other included, reports string as its value type;
			// this type is used only in the error message.
			return typeof(string);
		}

		internal object GetValue()
		{
			return value;
		}

		/// <summary>
		/// Stores without validation and without raising a workbook change; the parent's count of
		/// set values is still kept current.
		/// </summary>
		internal void SetValue(object newValue)
		{
			this.StoreValue(newValue);
		}

		internal BuiltinDocumentProperties GetParent()
		{
			return this.owner.GetBuiltinDocumentProperties();
		}

		/// <summary>
		/// Values read during load are checked without throwing; a value that fails is dropped and
		/// the property keeps its current value.
		/// </summary>
		internal void LoadValue(string text)
		{
			if (CustomDocumentProperty.ValidateString(text, true, false))
				this.StoreValue(text);
		}

		internal void LoadValue(System.DateTime date)
		{
			if (CustomDocumentProperty.ValidateDate(ref date, false))
				this.StoreValue(date);
		}

		[System.Diagnostics.Conditional("DEBUG")]
		internal void VerifyState()
		{
		}
 
		private void EnsureOpen()
		{
			this.owner.EnsureWorkbookOpen();
		}

		private void MarkChanged()
		{
			this.owner.NotifyEdited(WorkbookChangeKind.DocumentProperties);
		}
	}
}
