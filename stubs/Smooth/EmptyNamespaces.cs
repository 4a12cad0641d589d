// Stand-in for the Smooth namespaces and diEvents that the code imports but uses nothing from, written for this project.
// A namespace exists in C# only when it holds a type, so each holds one internal placeholder type and nothing else.

namespace Smooth.Collections {
	// Placeholder: only makes the namespace exist.
	internal static class NamespacePlaceholder {
	}
}

namespace Smooth.Delegates {
	// Placeholder: only makes the namespace exist.
	internal static class NamespacePlaceholder {
	}
}

namespace Smooth.Dbc {
	// Placeholder: only makes the namespace exist.
	internal static class NamespacePlaceholder {
	}
}

namespace Smooth.Memento {
	// Placeholder: only makes the namespace exist.
	internal static class NamespacePlaceholder {
	}
}

namespace Smooth.IO {
	// Placeholder: only makes the namespace exist.
	internal static class NamespacePlaceholder {
	}
}

namespace diEvents {
	// Placeholder: only makes the namespace exist.
	internal static class NamespacePlaceholder {
	}
}
