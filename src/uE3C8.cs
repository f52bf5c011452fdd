/*
 * Backs one built-in document property: its name and expected value kind come from the table entry
 * at propertyIndex, and its name cannot be changed. Setting or deleting through IDocumentProperty
 * calls the owner's 삡 first, then validates and stores the value, and calls the owner's 비 only if
 * the stored value actually changed. 비 tells the parent collection when the value goes from null
 * to set (뺑) or from set to null (뺆). The internal 븹 overloads taking a string or a DateTime
 * validate without throwing and skip both owner notifications.
 */
using System;
using SpreadsheetGear;

class sg_쏄 : IDocumentProperty
{
	
	object currentValue;

	readonly sg_쌵 owner;

	readonly int propertyIndex;
	
	internal sg_쏄(sg_쌵 owner, int propertyIndex)
	{
		this.owner = owner;
		this.propertyIndex = propertyIndex;
	}
	
	internal int 뺆()
	{
		return this.propertyIndex;
	}

	string SpreadsheetGear.IDocumentProperty.Name
	{
		get
		{
			return this.빰();
		}
		set
		{
			throw new InvalidOperationException("A built-in document property name may not be changed.");
		}
	}

	object SpreadsheetGear.IDocumentProperty.Value
	{
		get
		{
			return this.currentValue;
		}
		// 삡 runs even when the new value equals the current one; the change notification runs only
		// when 비 reports a change.
		set
		{
			this.OnChanging();
			this.빏(value);
		}
	}

	IDocumentProperties SpreadsheetGear.IDocumentProperty.Parent
	{
		get
		{
			return this.빏();
		}
	}
	
	internal static bool 븹(int revision)
	{
		return revision >= 0;
	}

	/// <summary>
	/// With throwOnError false, a negative revision returns false instead of throwing.
	/// </summary>
	internal static bool 븹(int revision, bool throwOnError)
	{
		if (!sg_쏄.븹(revision))
		{
			if (throwOnError)
			{
				throw new ArgumentOutOfRangeException("Revision number", "Must be >= 0.");
			}
			return false;
		}
		return true;
	}

	internal static bool 븹(string text, out int revision)
	{
		return sg_쏄.븹(new sg_잢(sg_웜.솩, text), out revision);
	}

	/// <summary>
	/// All three checks must pass, so a parsed negative number still fails.
	/// </summary>
	internal static bool 븹(sg_잢 parser, out int revision)
	{
		return parser.빏(out revision) && parser.뽌() && sg_쏄.븹(revision);
	}

	/// <summary>
	/// The error message names the CLR type that the expected kind maps to in the static 븹(sg_쒶)
	/// method.
	/// </summary>
	internal bool 븹(sg_쒶 kind, bool throwOnError)
	{
		if (this.빥() != kind)
		{
			if (throwOnError)
			{
				throw new InvalidOperationException(string.Concat(new string[]
				{
					"Value for '",
					this.빰(),
					"' must be ",
					sg_쏄.븹(this.빥()).Name,
					" or null."
				}));
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Null is always accepted. Strings, DateTimes and ints must match the property's kind and pass
	/// their own checks, and any other value type is accepted only for kind 빻.
	/// </summary>
	internal bool 븹(ref object value, bool throwOnError)
	{
		if (value != null)
		{
			string text = value as string;
			if (text != null)
			{
				if (!this.븹(sg_쒶.빚, throwOnError) || !sg_쓁.븹(text, true, throwOnError))
				{
					return false;
				}
			}
			else if (value is DateTime)
			{
				DateTime dateTime = (DateTime)value;
				if (!this.븹(sg_쒶.빏, throwOnError) || !sg_쓁.븹(ref dateTime, throwOnError))
				{
					return false;
				}
				// The checked DateTime may come back adjusted, and the adjusted value replaces the
				// boxed argument.
				if (!dateTime.Equals(value))
				{
					value = dateTime;
				}
			}
			else if (value is int)
			{
				int num = (int)value;
				if (!this.븹(sg_쒶.븹, throwOnError) || !sg_쏄.븹(num, throwOnError))
				{
					return false;
				}
			}
			else if (!this.븹(sg_쒶.빻, throwOnError))
			{
				return false;
			}
		}
		return true;
	}

	internal void 빏(object value)
	{
		// Validation runs with throwOnError true, so a kind mismatch throws before anything is
		// stored.
		this.븹(ref value, true);
		if (this.비(value))
		{
			this.OnChanged();
		}
	}
	
	/// <summary>
	/// Returns false when there is no change, either null to null or an Equals match; clearing with
	/// null calls 뺆 before the field is overwritten.
	/// </summary>
	internal bool 비(object value)
	{
		if (this.currentValue == null)
		{
			if (value == null)
			{
				return false;
			}
			this.빏().뺑();
		}
		else if (value == null)
		{
			this.빏().뺆();
		}
		else if (value.Equals(this.currentValue))
		{
			return false;
		}
		this.currentValue = value;
		return true;
	}

	/// <summary>
	/// Unlike Value set to null, this skips validation and returns false when there was already
	/// nothing to clear.
	/// </summary>
	internal bool 빻()
	{
		if (this.currentValue == null)
		{
			return false;
		}
		this.currentValue = null;
		this.빏().뺆();
		return true;
	}

	void IDocumentProperty.Delete()
	{
		this.OnChanging();
		if (this.빻())
		{
			this.OnChanged();
		}
	}
	
	internal string 빰()
	{
		return sg_쒫.dkc[this.propertyIndex].븹;
	}

	internal sg_쒶 빥()
	{
		return sg_쒫.dkc[this.propertyIndex].비;
	}

	/// <summary>
	/// Kinds not listed map to string.
	/// </summary>
	internal static Type 븹(sg_쒶 kind)
	{
		switch (kind)
		{
		case sg_쒶.비:
			return typeof(bool);
		case sg_쒶.빏:
			return typeof(DateTime);
		case sg_쒶.빥:
			return typeof(double);
		case sg_쒶.븹:
			return typeof(int);
		}
		return typeof(string);
	}

	internal object 빚()
	{
		return this.currentValue;
	}

	/// <summary>
	/// Stores without validating and without any owner notification.
	/// </summary>
	internal void 븹(object value)
	{
		this.비(value);
	}

	internal sg_쒫 빏()
	{
		return this.owner.섚();
	}

	internal void 븹(string value)
	{
		if (sg_쓁.븹(value, true, false))
		{
			this.비(value);
		}
	}

	internal void 븹(DateTime value)
	{
		if (sg_쓁.븹(ref value, false))
		{
			this.비(value);
		}
	}

	void OnChanging()
	{
		this.owner.삡();
	}

	void OnChanged()
	{
		this.owner.비(sg_왹.뺑);
	}
	
}
