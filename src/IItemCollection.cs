/*
 * Declares an index-based contract for reading, replacing, moving and removing elements, with two
 * view accessors.
 */
using System.Runtime.CompilerServices;

internal interface IItemCollection
{
	[SpecialName]
	sg_춐.aax GetPrimaryView();

	[SpecialName]
	sg_춅.aaw GetSecondaryView();

	[SpecialName]
	int GetCount();

	sg_쵯 this[int A_0] { get; set; }

	sg_춅 Create(sg_칀 A_0);

	void Move(int A_0, int A_1);

	void RemoveAt(int A_0);
}
