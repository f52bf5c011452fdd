/*
 * Builds the static function table once, from the class's static constructor, by recording an
 * arity range and argument-class shape for every function it knows. Shared ArgumentClass sequences
 * come first, including two long alternating Reference/Value patterns of 255 and 254 elements.
 * Extended functions are then queued on ExtendedBuilder, keyed by FunctionCatalog.ExtendedFunction
 * members, and numbered functions are added through Define. Last, the builder is passed by ref to
 * FunctionCatalog.Register. The order matters: the builder is reset before the first extended
 * definition and handed over only after the last one.
 */
using System.Collections.Generic;

internal sealed partial class BuiltInFunctionTable : FunctionTableBase
{
	/// <summary>
	/// The runtime runs a static constructor at most once, before the first use of the type. So
	/// every table and flag below is set up exactly once. If anything here throws, later uses of
	/// the type fail with TypeInitializationException instead of seeing a half-built table.
	/// </summary>
	static BuiltInFunctionTable()
	{
		// Nothing in this constructor sets Initialized to true. Whatever marks the table as ready
		// does so after this body has finished.
		Initialized = false;
		// One shared zero-length array is used by every entry that has no positional class
		// sequence, so those rows rely only on their two single ArgumentClass values.
		NoArgumentClasses = new ArgumentClass[0];
		// Ten operand kinds in a fixed order. Any code that reads this array by position depends
		// on that order, so inserting or reordering a member shifts every index after it.
		OperandKinds = new OperandKind[]
		{
			OperandKind.Empty, OperandKind.Number, OperandKind.Text, OperandKind.Logical, OperandKind.Error,
			OperandKind.Reference, OperandKind.Area, OperandKind.Array, OperandKind.Name, OperandKind.Missing
		};
		// Starts false, and this constructor leaves it false even though the extended builder is
		// registered at the end.
		ExtendedLoaded = false;
		// The array has 383 slots. The ids passed to the numbered Define calls below run from 0 up
		// to 382, one below this length, so adding a larger id means checking this size as well.
		Functions = new FunctionCatalog.FunctionInfo[383];
		// The cursor is reset to its default value, so it starts from a known state when the type
		// is first used.
		FunctionCursor = default(FunctionCatalog.FunctionInfo.Cursor);

		// These small class sequences are built once and reused. Each is passed to every entry
		// whose leading argument pattern matches it, instead of allocating a new array per row.
		ArgumentClass[] twoArrays = { ArgumentClass.Array, ArgumentClass.Array };
		ArgumentClass[] oneRange = { ArgumentClass.Range };
		ArgumentClass[] twoRanges = { ArgumentClass.Range, ArgumentClass.Range };
		ArgumentClass[] threeRanges = { ArgumentClass.Range, ArgumentClass.Range, ArgumentClass.Range };
		// conditionFirst is used by Ext27 and Ext79 and by numbered ids 1 and 100. In each case it
		// is paired with Value as the first single class and Reference as the second.
		ArgumentClass[] conditionFirst = { ArgumentClass.Condition };
		// repeatedReferenceFirst is used by Ext38 to Ext41, Ext43 and Ext44, and by numbered ids
		// 324 to 329 and 331. Every one of those rows passes Value for both single classes.
		ArgumentClass[] repeatedReferenceFirst = { ArgumentClass.RepeatedReference };
		ArgumentClass[] singleReference = { ArgumentClass.Reference };
		// referenceThenValue serves Ext01 (counts 2 to 3) and numbered id 345 (counts 2 to 3).
		// Both pair it with Value and Reference as the single classes.
		ArgumentClass[] referenceThenValue = { ArgumentClass.Reference, ArgumentClass.Value };
		ArgumentClass[] valueFirst = { ArgumentClass.Value };
		ArgumentClass[] threeValues = { ArgumentClass.Value, ArgumentClass.Value, ArgumentClass.Value };
		ArgumentClass[] valueThenReferences = { ArgumentClass.Value, ArgumentClass.RepeatedReference };
		ArgumentClass[] valueThenReference = { ArgumentClass.Value, ArgumentClass.Reference };
		ArgumentClass[] valueThenTwoReferences = { ArgumentClass.Value, ArgumentClass.Reference, ArgumentClass.Reference };
		// Shared by numbered ids 40 to 45, 47, 189, 195, 196, 199 and 235. Every one of them has
		// exactly three arguments, Value and Reference as the single classes, and this two-element
		// sequence.
		ArgumentClass[] referenceThenArrayValue = { ArgumentClass.Reference, ArgumentClass.ArrayValue };

		// The builder field is reset before any ExtendedBuilder.Define call. This line must stay
		// ahead of the first extended definition and of the Register call at the end.
		ExtendedBuilder = default(FunctionCatalog.ExtendedFunctions.Builder);

		// The initial capacity of 256 covers the 255 elements added below, so the list never has
		// to grow while the pattern is built.
		List<ArgumentClass> pattern = new List<ArgumentClass>(256);
		// A single leading Reference is added before the loop. It is the element that makes the
		// two arrays below differ.
		pattern.Add(ArgumentClass.Reference);
		// 127 passes, each adding a Reference then a Value, give 254 elements. With the leading
		// one the list holds 1 + 254 = 255 elements.
		for (int pair = 0; pair < 127; pair++)
		{
			pattern.Add(ArgumentClass.Reference);
			pattern.Add(ArgumentClass.Value);
		}
		// The snapshot is Reference, Reference, Value, Reference, Value, and so on, ending with
		// Value, and it is 255 long. The first two are both Reference because the leading element
		// sits in front of the first pair.
		ArgumentClass[] alternatingFromReference = pattern.ToArray();
		// List.ToArray copies the elements, so removing the first element now does not change the
		// 255-element array already taken. This call must stay after that ToArray and before the
		// next one.
		pattern.RemoveAt(0);
		// The result is a strict Reference, Value, Reference, Value… pattern of 254 elements, the
		// 255-element pattern minus its leading Reference.
		ArgumentClass[] alternatingFromValue = pattern.ToArray();

		// Each extended row takes an enum member, two counts where the first never exceeds the
		// second, a first single class, a second single class and a class sequence. Ext01 accepts
		// 2 to 3 arguments and uses the two-element referenceThenValue sequence.
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext01, 2, 3, ArgumentClass.Value, ArgumentClass.Reference, referenceThenValue);
		// The upper count comes from alternatingFromReference.Length, which is 255, so the
		// sequence supplies one class for every allowed argument position. Ext49 uses the same
		// shape with the same lower count of 3.
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext02, 3, alternatingFromReference.Length, ArgumentClass.Value, ArgumentClass.Value, alternatingFromReference);
		// Most extended rows pass NoArgumentClasses. Their argument classes are described only by
		// the two single values, here both Value with 4 to 6 arguments.
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext03, 4, 6, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext04, 3, 5, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext05, 4, 4, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext06, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		// Id33 sits among the Ext rows with the same fixed count of three and Value classes as its
		// neighbours.
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Id33, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext07, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext08, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext09, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		// Array as the second single class, with exactly two arguments. Ext10, Id54 and Ext21
		// follow the same pattern.
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Id37, 2, 2, ArgumentClass.Value, ArgumentClass.Array, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Id41, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Id42, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		// Id46 takes its upper count from alternatingFromValue.Length, which is 254. With a lower
		// count of 2, it accepts 2 to 254 arguments, one class per possible position.
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Id46, 2, alternatingFromValue.Length, ArgumentClass.Value, ArgumentClass.Value, alternatingFromValue);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext10, 2, 2, ArgumentClass.Value, ArgumentClass.Array, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Id54, 2, 2, ArgumentClass.Value, ArgumentClass.Array, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Id57, 3, 4, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext11, 2, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext12, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Id60, 3, 4, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Id61, 2, 5, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		// Id62 has a lower and upper count of 1, so it takes exactly one argument.
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Id62, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		// A variable-length row, 1 to 255 arguments, that keeps Value as its second single class.
		// Most other variable-length extended rows here use RepeatedReference.
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext13, 1, 255, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext14, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext15, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext16, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext17, 4, 4, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext18, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext19, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext20, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext21, 2, 2, ArgumentClass.Value, ArgumentClass.Array, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext22, 1, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext23, 4, 4, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext24, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext25, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext26, 5, 5, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		// Ext27 has exactly two arguments and the one-element conditionFirst sequence. Ext79 below
		// repeats this shape.
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext27, 2, 2, ArgumentClass.Value, ArgumentClass.Reference, conditionFirst);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext28, 4, 4, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext29, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		// The upper count here is 254. Ext31, Ext47, Ext48, Ext53, Ext54 and Ext93 also use 254,
		// while Ext13, Ext96, Id40, Ext101 to Ext104 and Id210 use 255. Each row carries its own
		// count, so copying a neighbour's row copies its limit too.
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext30, 1, 254, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext31, 1, 254, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext32, 4, 4, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		// Range is the second single class, with 2 to 4 arguments. The threeValues sequence is one
		// element shorter than the upper count of 4. Ext56 repeats this exact shape.
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext33, 2, 4, ArgumentClass.Value, ArgumentClass.Range, threeValues);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext34, 4, 4, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext35, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext36, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext37, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		// Ext38 and Ext39 each take exactly two arguments, with the one-element
		// repeatedReferenceFirst sequence.
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext38, 2, 2, ArgumentClass.Value, ArgumentClass.Value, repeatedReferenceFirst);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext39, 2, 2, ArgumentClass.Value, ArgumentClass.Value, repeatedReferenceFirst);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext40, 2, 3, ArgumentClass.Value, ArgumentClass.Value, repeatedReferenceFirst);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext41, 2, 3, ArgumentClass.Value, ArgumentClass.Value, repeatedReferenceFirst);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext42, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext43, 2, 2, ArgumentClass.Value, ArgumentClass.Value, repeatedReferenceFirst);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext44, 2, 2, ArgumentClass.Value, ArgumentClass.Value, repeatedReferenceFirst);
		// Ext45 and Ext46 accept 2 to 3 arguments with the two-element valueThenReference
		// sequence, the same shape as numbered id 216.
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext45, 2, 3, ArgumentClass.Value, ArgumentClass.Value, valueThenReference);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext46, 2, 3, ArgumentClass.Value, ArgumentClass.Value, valueThenReference);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext47, 1, 254, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext48, 1, 254, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext49, 3, alternatingFromReference.Length, ArgumentClass.Value, ArgumentClass.Value, alternatingFromReference);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext50, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext51, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Id213, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext52, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Id215, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		// Id216 takes exactly four arguments, while its twoRanges sequence has two elements.
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Id216, 4, 4, ArgumentClass.Value, ArgumentClass.Value, twoRanges);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext53, 1, 254, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext54, 1, 254, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext55, 4, 4, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext56, 2, 4, ArgumentClass.Value, ArgumentClass.Range, threeValues);
		// Ext57 accepts 2 to 3 arguments with the one-element oneRange sequence.
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext57, 2, 3, ArgumentClass.Value, ArgumentClass.Value, oneRange);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext58, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext59, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext60, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext61, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext62, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext63, 2, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext64, 3, 4, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext65, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext66, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Id28, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext67, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Id30, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext68, 1, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Id38, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Id44, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Id45, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Id55, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Id56, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext69, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext70, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext71, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext72, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext73, 3, 5, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext74, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext75, 1, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		// Ext76 and Ext80 take one argument with Reference as the second single class.
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext76, 1, 1, ArgumentClass.Value, ArgumentClass.Reference, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext77, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext78, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext79, 2, 2, ArgumentClass.Value, ArgumentClass.Reference, conditionFirst);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext80, 1, 1, ArgumentClass.Value, ArgumentClass.Reference, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext81, 1, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext82, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		// The only extended row whose first single class is Array rather than Value. It pairs it
		// with ArrayInput, the same pair used by numbered id 83.
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext83, 1, 1, ArgumentClass.Array, ArgumentClass.ArrayInput, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext84, 1, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext85, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext86, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext87, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext88, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext89, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext90, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		// Ext91 and Ext92 have a lower count of 0, the lowest in the extended list, so a call with
		// no arguments is accepted. Numbered ids 8 and 9 have the same shape.
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext91, 0, 1, ArgumentClass.Value, ArgumentClass.Reference, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext92, 0, 1, ArgumentClass.Value, ArgumentClass.Reference, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext93, 1, 254, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext94, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext95, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		// Ext96 needs at least 3 of up to 255 arguments with RepeatedReference. Ext102 to Ext104
		// and Id210 use the same range, and Ext101 starts at 2.
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext96, 3, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		// Id40 accepts 1 to 255 arguments, like the common numbered variable-length rows.
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Id40, 1, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		// Id96 accepts 3 to 6 arguments, Ext97 accepts 3 to 7 and Ext99 accepts 3 to 6, all with
		// Value classes and no sequence.
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Id96, 3, 6, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext97, 3, 7, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext98, 2, 4, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext99, 3, 6, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext100, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext101, 2, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext102, 3, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext103, 3, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Ext104, 3, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		ExtendedBuilder.Define(FunctionCatalog.ExtendedFunction.Id210, 3, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);

		// The numbered rows start here. Define takes an integer id followed by the same five
		// values as the extended rows. Id 255 comes first and has a lower count of 0, so it
		// accepts anywhere from no arguments up to 255.
		Define(255, 0, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		// Id 0 accepts 1 to 255 arguments with RepeatedReference, the most common variable-length
		// shape in this list.
		Define(0, 1, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		// Id 1 accepts 2 to 3 arguments with conditionFirst and Reference, unlike id 100, which
		// uses the same pair with 2 to 255.
		Define(1, 2, 3, ArgumentClass.Value, ArgumentClass.Reference, conditionFirst);
		Define(2, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(3, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(4, 1, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		Define(5, 1, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		Define(6, 1, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		Define(7, 1, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		// Ids 8 and 9 accept 0 or 1 argument, with Reference as the second single class.
		Define(8, 0, 1, ArgumentClass.Value, ArgumentClass.Reference, NoArgumentClasses);
		Define(9, 0, 1, ArgumentClass.Value, ArgumentClass.Reference, NoArgumentClasses);
		// Ids 10, 19, 34, 35, 63, 74 and 221 have both counts at 0, so they take no arguments at
		// all.
		Define(10, 0, 0, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		// Id 11 needs at least two of up to 255 arguments. Its valueFirst sequence holds a single
		// class alongside RepeatedReference as the second single class.
		Define(11, 2, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, valueFirst);
		Define(12, 1, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		Define(13, 1, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		// Id 204 sits out of numeric order next to id 13, with the same counts (1 to 2) and the
		// same Value classes.
		Define(204, 1, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(14, 1, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(15, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(16, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(17, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(18, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(19, 0, 0, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(20, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(21, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(22, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(23, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(24, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(25, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(26, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(27, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		// Id 28 accepts 2 to 3 arguments with Range as the second single class and the one-element
		// valueFirst sequence.
		Define(28, 2, 3, ArgumentClass.Value, ArgumentClass.Range, valueFirst);
		// Reference is the first single class here, as it is for ids 78, 148, 380, 381 and 382.
		// Ids 29, 78 and 148 also pair it with ReferenceValue as the second single class.
		Define(29, 1, 4, ArgumentClass.Reference, ArgumentClass.ReferenceValue, oneRange);
		Define(30, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(31, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(32, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(33, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(34, 0, 0, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(35, 0, 0, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(36, 1, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		Define(37, 1, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		Define(38, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(39, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		// Ids 40 to 45 and 47 share one shape: exactly three arguments with the two-element
		// referenceThenArrayValue sequence.
		Define(40, 3, 3, ArgumentClass.Value, ArgumentClass.Reference, referenceThenArrayValue);
		Define(41, 3, 3, ArgumentClass.Value, ArgumentClass.Reference, referenceThenArrayValue);
		Define(42, 3, 3, ArgumentClass.Value, ArgumentClass.Reference, referenceThenArrayValue);
		Define(43, 3, 3, ArgumentClass.Value, ArgumentClass.Reference, referenceThenArrayValue);
		Define(44, 3, 3, ArgumentClass.Value, ArgumentClass.Reference, referenceThenArrayValue);
		Define(45, 3, 3, ArgumentClass.Value, ArgumentClass.Reference, referenceThenArrayValue);
		Define(46, 1, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		Define(47, 3, 3, ArgumentClass.Value, ArgumentClass.Reference, referenceThenArrayValue);
		Define(48, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		// Ids 49 to 52 use Array and ArrayValue with 1 to 4 arguments. Ids 49 and 51 use
		// twoRanges, while ids 50 and 52 use threeRanges.
		Define(49, 1, 4, ArgumentClass.Array, ArgumentClass.ArrayValue, twoRanges);
		Define(50, 1, 4, ArgumentClass.Array, ArgumentClass.ArrayValue, threeRanges);
		Define(51, 1, 4, ArgumentClass.Array, ArgumentClass.ArrayValue, twoRanges);
		Define(52, 1, 4, ArgumentClass.Array, ArgumentClass.ArrayValue, threeRanges);
		// Ids 56 to 59 accept 3 to 5 arguments, and id 60 accepts 3 to 6, all with Value classes.
		Define(56, 3, 5, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(57, 3, 5, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(58, 3, 5, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(59, 3, 5, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(60, 3, 6, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		// Id 61 takes exactly three arguments with oneRange, and id 62 takes 1 to 2 with the same
		// sequence.
		Define(61, 3, 3, ArgumentClass.Value, ArgumentClass.Value, oneRange);
		Define(62, 1, 2, ArgumentClass.Value, ArgumentClass.Value, oneRange);
		Define(63, 0, 0, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		// Id 64 accepts 2 to 3 arguments with LookupValue as the second single class. Its
		// valueThenReferences sequence ends in RepeatedReference.
		Define(64, 2, 3, ArgumentClass.Value, ArgumentClass.LookupValue, valueThenReferences);
		Define(65, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(66, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(67, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(68, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(69, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(70, 1, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(71, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(72, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(73, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(74, 0, 0, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(75, 1, 1, ArgumentClass.Value, ArgumentClass.Reference, NoArgumentClasses);
		// Ids 76 and 77 take one argument with Range as the second single class.
		Define(76, 1, 1, ArgumentClass.Value, ArgumentClass.Range, NoArgumentClasses);
		Define(77, 1, 1, ArgumentClass.Value, ArgumentClass.Range, NoArgumentClasses);
		// Id 78 accepts 3 to 5 arguments, with Reference first, ReferenceValue second and the
		// one-element singleReference sequence.
		Define(78, 3, 5, ArgumentClass.Reference, ArgumentClass.ReferenceValue, singleReference);
		Define(82, 2, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(83, 1, 1, ArgumentClass.Array, ArgumentClass.ArrayInput, NoArgumentClasses);
		// Id 86 is the only row in this table that uses ArgumentClass.Any.
		Define(86, 1, 1, ArgumentClass.Value, ArgumentClass.Any, NoArgumentClasses);
		Define(97, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(98, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(99, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		// Id 100 needs at least two of up to 255 arguments, with the conditionFirst sequence.
		Define(100, 2, 255, ArgumentClass.Value, ArgumentClass.Reference, conditionFirst);
		// Ids 101 and 102 accept 3 to 4 arguments. The valueThenTwoReferences sequence has three
		// elements, one fewer than the upper count.
		Define(101, 3, 4, ArgumentClass.Value, ArgumentClass.Value, valueThenTwoReferences);
		Define(102, 3, 4, ArgumentClass.Value, ArgumentClass.Value, valueThenTwoReferences);
		// Id 105 uses RepeatedReference as its second single class while accepting exactly one
		// argument.
		Define(105, 1, 1, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		Define(109, 1, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(111, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(112, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(113, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(114, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(115, 1, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(116, 1, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(117, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(118, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(119, 4, 4, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(120, 3, 4, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(121, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(124, 2, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(125, 1, 2, ArgumentClass.Value, ArgumentClass.Reference, valueFirst);
		Define(126, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(127, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(128, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(129, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		// Ids 130 and 131 take one argument with LookupValue as the second single class.
		Define(130, 1, 1, ArgumentClass.Value, ArgumentClass.LookupValue, NoArgumentClasses);
		Define(131, 1, 1, ArgumentClass.Value, ArgumentClass.LookupValue, NoArgumentClasses);
		Define(140, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(141, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(142, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(143, 4, 4, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(144, 4, 5, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		// Id 148 accepts 1 to 2 arguments with Reference and ReferenceValue and no sequence.
		Define(148, 1, 2, ArgumentClass.Reference, ArgumentClass.ReferenceValue, NoArgumentClasses);
		Define(150, 1, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		Define(162, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(163, 1, 1, ArgumentClass.Value, ArgumentClass.Array, NoArgumentClasses);
		// Id 164 takes one argument and id 165 takes two, both with Array for each single class.
		Define(164, 1, 1, ArgumentClass.Array, ArgumentClass.Array, NoArgumentClasses);
		Define(165, 2, 2, ArgumentClass.Array, ArgumentClass.Array, NoArgumentClasses);
		Define(167, 4, 6, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(168, 4, 6, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(169, 1, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		Define(183, 1, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		Define(184, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(189, 3, 3, ArgumentClass.Value, ArgumentClass.Reference, referenceThenArrayValue);
		Define(190, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(193, 1, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		Define(194, 1, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		Define(195, 3, 3, ArgumentClass.Value, ArgumentClass.Reference, referenceThenArrayValue);
		Define(196, 3, 3, ArgumentClass.Value, ArgumentClass.Reference, referenceThenArrayValue);
		Define(197, 1, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(198, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(199, 3, 3, ArgumentClass.Value, ArgumentClass.Reference, referenceThenArrayValue);
		Define(205, 2, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(206, 2, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(207, 4, 4, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(208, 1, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(209, 1, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(210, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(211, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(212, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(213, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(214, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(215, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(216, 2, 3, ArgumentClass.Value, ArgumentClass.Value, valueThenReference);
		Define(219, 2, 5, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(220, 2, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(221, 0, 0, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		// Id 222 accepts 5 to 7 arguments with Value classes and no sequence.
		Define(222, 5, 7, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(227, 1, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		// Id 228 accepts 1 to 255 arguments with Array, not RepeatedReference, as its second
		// single class.
		Define(228, 1, 255, ArgumentClass.Value, ArgumentClass.Array, NoArgumentClasses);
		Define(229, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(230, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(231, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(232, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(233, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(234, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(235, 3, 3, ArgumentClass.Value, ArgumentClass.Reference, referenceThenArrayValue);
		Define(244, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(247, 4, 5, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		// Id 252 takes exactly two arguments with Array first and Reference second. Its twoRanges
		// sequence has exactly as many elements as arguments.
		Define(252, 2, 2, ArgumentClass.Array, ArgumentClass.Reference, twoRanges);
		Define(261, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(267, 2, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(269, 1, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		Define(270, 3, 5, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(271, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(272, 3, 5, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(273, 4, 4, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(274, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(275, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(276, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(277, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(278, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(279, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(280, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(281, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(282, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(283, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(284, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(285, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(286, 4, 4, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(287, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(288, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(289, 4, 4, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(290, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(291, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(292, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(293, 4, 4, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(294, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(295, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(296, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(297, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(298, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(299, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(300, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(301, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(302, 4, 4, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		// Ids 303 to 315 take two arguments with Array as the second single class. Id 309 is the
		// exception, taking three arguments with the valueFirst sequence.
		Define(303, 2, 2, ArgumentClass.Value, ArgumentClass.Array, NoArgumentClasses);
		Define(304, 2, 2, ArgumentClass.Value, ArgumentClass.Array, NoArgumentClasses);
		Define(305, 2, 2, ArgumentClass.Value, ArgumentClass.Array, NoArgumentClasses);
		Define(306, 2, 2, ArgumentClass.Value, ArgumentClass.Array, NoArgumentClasses);
		Define(307, 2, 2, ArgumentClass.Value, ArgumentClass.Array, NoArgumentClasses);
		Define(308, 2, 2, ArgumentClass.Value, ArgumentClass.Array, NoArgumentClasses);
		Define(309, 3, 3, ArgumentClass.Value, ArgumentClass.Array, valueFirst);
		Define(310, 2, 2, ArgumentClass.Value, ArgumentClass.Array, NoArgumentClasses);
		Define(311, 2, 2, ArgumentClass.Value, ArgumentClass.Array, NoArgumentClasses);
		Define(312, 2, 2, ArgumentClass.Value, ArgumentClass.Array, NoArgumentClasses);
		Define(313, 2, 2, ArgumentClass.Value, ArgumentClass.Array, NoArgumentClasses);
		Define(314, 2, 2, ArgumentClass.Value, ArgumentClass.Array, NoArgumentClasses);
		Define(315, 2, 2, ArgumentClass.Value, ArgumentClass.Array, NoArgumentClasses);
		// Id 316 takes exactly four arguments and id 317 takes 3 to 4. Both use the two-element
		// twoArrays sequence.
		Define(316, 4, 4, ArgumentClass.Value, ArgumentClass.Value, twoArrays);
		Define(317, 3, 4, ArgumentClass.Value, ArgumentClass.Value, twoArrays);
		// Ids 318 to 323 form a run of 1-to-255 rows with RepeatedReference.
		Define(318, 1, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		Define(319, 1, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		Define(320, 1, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		Define(321, 1, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		Define(322, 1, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		Define(323, 1, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		// Ids 324 and 329 accept 2 to 3 arguments. Ids 325 to 328 and 331 take exactly two. All of
		// them use repeatedReferenceFirst.
		Define(324, 2, 3, ArgumentClass.Value, ArgumentClass.Value, repeatedReferenceFirst);
		Define(325, 2, 2, ArgumentClass.Value, ArgumentClass.Value, repeatedReferenceFirst);
		Define(326, 2, 2, ArgumentClass.Value, ArgumentClass.Value, repeatedReferenceFirst);
		Define(327, 2, 2, ArgumentClass.Value, ArgumentClass.Value, repeatedReferenceFirst);
		Define(328, 2, 2, ArgumentClass.Value, ArgumentClass.Value, repeatedReferenceFirst);
		Define(329, 2, 3, ArgumentClass.Value, ArgumentClass.Value, repeatedReferenceFirst);
		// Id 330 accepts 1 to 255 arguments with Array as the second single class, the same shape
		// as id 228.
		Define(330, 1, 255, ArgumentClass.Value, ArgumentClass.Array, NoArgumentClasses);
		Define(331, 2, 2, ArgumentClass.Value, ArgumentClass.Value, repeatedReferenceFirst);
		Define(332, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		// Id 336 accepts 1 to 255 arguments and id 358 accepts 2 to 255, both keeping Value as the
		// second single class.
		Define(336, 1, 255, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(337, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(342, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(343, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		// Id 344 needs at least two of up to 255 arguments, with Reference as the second single
		// class and valueFirst. Ids 345 and 346 below use referenceThenValue and singleReference.
		Define(344, 2, 255, ArgumentClass.Value, ArgumentClass.Reference, valueFirst);
		Define(345, 2, 3, ArgumentClass.Value, ArgumentClass.Reference, referenceThenValue);
		Define(346, 2, 2, ArgumentClass.Value, ArgumentClass.Value, singleReference);
		Define(347, 1, 1, ArgumentClass.Value, ArgumentClass.Reference, NoArgumentClasses);
		Define(350, 4, 4, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(351, 3, 3, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(352, 1, 1, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(353, 2, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(354, 1, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(358, 2, 255, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(359, 1, 2, ArgumentClass.Value, ArgumentClass.Value, NoArgumentClasses);
		Define(360, 1, 1, ArgumentClass.Value, ArgumentClass.Reference, NoArgumentClasses);
		// Ids 361 to 367 are another run of 1-to-255 rows with RepeatedReference.
		Define(361, 1, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		Define(362, 1, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		Define(363, 1, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		Define(364, 1, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		Define(365, 1, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		Define(366, 1, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		Define(367, 1, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		// Id 379 needs at least three of up to 255 arguments, matching the lower count of Ext96
		// and Ext102 to Ext104.
		Define(379, 3, 255, ArgumentClass.Value, ArgumentClass.RepeatedReference, NoArgumentClasses);
		// Ids 380 to 382 take exactly two arguments with Reference for both single classes. Id 382
		// is the highest numbered id defined here.
		Define(380, 2, 2, ArgumentClass.Reference, ArgumentClass.Reference, NoArgumentClasses);
		Define(381, 2, 2, ArgumentClass.Reference, ArgumentClass.Reference, NoArgumentClasses);
		Define(382, 2, 2, ArgumentClass.Reference, ArgumentClass.Reference, NoArgumentClasses);

		// This call comes after the last ExtendedBuilder.Define call, so every extended row queued
		// above is on the builder when it is handed over. Passing by ref gives Register the
		// ExtendedBuilder field itself rather than a copy.
		FunctionCatalog.Register(ref ExtendedBuilder);
	}
}
