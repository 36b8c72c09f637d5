// Stands in for namespaces that src only imports with `using` and never takes anything from:
// ArabicSupport (an Arabic text-shaping plugin), UICore (a UI library), Ft.Common, PlayFab and
// PlayFab.ClientModels (the PlayFab SDK), MiniJSON (a stand-alone copy of MiniJSON) and the
// game's own ElneRex.Events and ElneRex.Email. A namespace exists for `using` only when
// something is declared in it, so each holds one empty internal marker class.

namespace ArabicSupport
{
	internal static class NamespaceMarker_ArabicSupport
	{
	}
}

namespace UICore
{
	internal static class NamespaceMarker_UICore
	{
	}
}

namespace Ft.Common
{
	internal static class NamespaceMarker_Ft_Common
	{
	}
}

namespace PlayFab
{
	internal static class NamespaceMarker_PlayFab
	{
	}
}

namespace PlayFab.ClientModels
{
	internal static class NamespaceMarker_PlayFab_ClientModels
	{
	}
}

namespace MiniJSON
{
	internal static class NamespaceMarker_MiniJSON
	{
	}
}

namespace ElneRex.Events
{
	internal static class NamespaceMarker_ElneRex_Events
	{
	}
}

namespace ElneRex.Email
{
	internal static class NamespaceMarker_ElneRex_Email
	{
	}
}
