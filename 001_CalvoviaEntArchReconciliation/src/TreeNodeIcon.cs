/*
 * Byte-backed enums give a reconciliation tree node its kind, scope, chosen side (original or
 * clone) and comparison status; each starts with None = 0, the value an unset field holds.
 */
namespace Calvovia.EntArch.Reconciliation {

	public enum ReconsNodeKind : byte {
		None = 0,

		Item = 1,

		Prop = 2,

		Node = 3,
	}

	public enum ReconsNodeScope : byte {
		None = 0,
		Basic = 1,
		Special = 2,
		Technical = 3,
	}

	public enum ReconsNodeChoice : byte {
		None = 0,
		Original = 1,
		Clone = 2,
	}

	public enum ReconsNodeStatus : byte {
		None = 0,
		Both = 1,
		Same = 2,
		Diff = 3,
		Orig = 4,
		Clone = 5,
		Extra = 6,
		Insert = 7,
	}
}

namespace Calvovia.EntArch.Reconciliation.Comparators {

	/// <summary>
	/// Indexy pro client WASM control a rekonsilační strom
	/// </summary>
	/// <remarks>
	/// ![IconsGif](../../_content/Toolbar-Comparers.gif)
	/// </remarks>
	public enum TreeNodeIcon {
		/// <summary>
		/// These numbers are indices, so renumbering a member changes which icon it selects.
		/// </summary>
		Selected = 0,
		Unknown = 1,
		Add = 2,
		Remove = 3,
		Original = 4,
		Clone = 5,
		Diff = 6,
		Same = 7
	}
}
