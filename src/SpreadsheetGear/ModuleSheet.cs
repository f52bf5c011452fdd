/*
 * A sheet type with no members of its own; the constructor only forwards the owner.
 */
namespace SpreadsheetGear {
	internal class ModuleSheet :
		sg_잁, IModule, ISheet, IPrintable, IFactoryChild {
		internal ModuleSheet(sg_썀 owner) : 
				base(owner) {
		}
	}
}
