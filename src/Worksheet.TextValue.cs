partial class Worksheet
{
	internal sealed class TextValue :
		SpreadsheetGear.Advanced.Cells.IValue
	{
		/// <summary>
		/// Locates the shared string record: GetBucket gives the bucket, and GetLocalIndex gives
		/// the record within it.
		/// </summary>
		private CellColumn.ItemRef cellRef;

		SpreadsheetGear.ValueError SpreadsheetGear.Advanced.Cells.IValue.Error
		{
			get
			{
				// Every member except the text ones returns a fixed value: no error, no formula,
				// false for Logical, NaN for Number, and Text as the type.
				return SpreadsheetGear.ValueError.None;
			}
		}

		string SpreadsheetGear.Advanced.Cells.IValue.Formula
		{
			get
			{
				return null;
			}
		}

		bool SpreadsheetGear.Advanced.Cells.IValue.HasFormula
		{
			get
			{
				return false;
			}
		}

		bool SpreadsheetGear.Advanced.Cells.IValue.Logical
		{
			get
			{
				return false;
			}
		}

		double SpreadsheetGear.Advanced.Cells.IValue.Number
		{
			get
			{
				return double.NaN;
			}
		}

		string SpreadsheetGear.Advanced.Cells.IValue.Text
		{
			get
			{
				SharedStringTable.StringBucket bucket = this.cellRef.GetBucket();
				// The text is decoded from the record on every read.
				return bucket.Records[this.cellRef.GetLocalIndex()].GetString(bucket);
			}
		}

		SpreadsheetGear.Advanced.Cells.ValueType SpreadsheetGear.Advanced.Cells.IValue.Type
		{
			get
			{
				return SpreadsheetGear.Advanced.Cells.ValueType.Text;
			}
		}

		internal TextValue(SharedStringTable table, int index)
		{
			this.cellRef.Set(table, index);
		}

		void SpreadsheetGear.Advanced.Cells.IValue.GetFormula(System.Text.StringBuilder builder)
		{
			// The builder is cleared because the value has no formula text.
			builder.Length = 0;
		}

		void SpreadsheetGear.Advanced.Cells.IValue.GetText(System.Text.StringBuilder builder)
		{
			SharedStringTable.StringBucket bucket = this.cellRef.GetBucket();
			bucket.Records[this.cellRef.GetLocalIndex()].GetText(bucket, builder);
		}
	}
}
