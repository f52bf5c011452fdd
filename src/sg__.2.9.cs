/*
 * Describes a key made of a name, a kind, two numbers and options. Equals compares all five fields
 * and matches the name through the stored comparer. GetHashCode combines the same fields.
 * Initialize sets every field except Options, which each constructor assigns before it runs.
 */
using System.Collections;

internal class 
FunctionKey
{
    #region Private/Internal Members

		internal
		sg_뺩 
		Comparer;

		internal 
		string 
		Name;

		internal 
		sg_좒 
		Kind;

		internal double			First;
		internal double			Second;
		internal KeyOptions		Options;

    #endregion // Private/Internal Members

    #region Public Methods

    ///<exclude/>
    public override
    int GetHashCode()
    {
        // First and Second are truncated to int before hashing, so 1.2 and 1.7 hash alike while
        // Equals still tells them apart.
        return
			sg_뜎.遖
			(
				Name.GetHashCode(),
				(int)Options,
				(int)Kind,
				(int)Second,
				(int)First
			);
    }

    ///<exclude/>
    public override
    bool Equals(object obj)
    {
		FunctionKey
		s = obj as FunctionKey;
		return 
			s != null &&
            Comparer.遖(s.Name, Name) &&
			s.Options == Options &&
			s.Kind == Kind &&
			s.First == First &&
			s.Second == Second;
    }
    #endregion Public Methods

	internal
	void
	Initialize(
	sg_뺩 comparer,
	string name,
	sg_좒 kind,
	double first,
	double second)
	{
		Comparer = comparer;
		Name = name;
		Kind = kind;
		First = first;
		Second = second;
	}

	#region Private/Internal Constructors
	internal
	FunctionKey()
	{
		Options	= KeyOptions.遖;
	}

	internal
	FunctionKey(FunctionKey other)
	{
		Options	= other.Options;
        Initialize	(other.Comparer, other.Name, other.Kind, other.First, other.Second);
	}
	#endregion // Private/Internal Constructors
} // class 
