using UnityEngine;

// The small dialogs with a class of their own: a plain dialog of that class.
public static partial class ViewPrefabs
{
	static GameObject SizeMentionDialog()
	{
		return PlainDialog<SizeMentionDialog>("SizeMentionDialog").gameObject;
	}

	static GameObject SwipeDialog()
	{
		return PlainDialog<SwipeDialog>("SwipeDialog").gameObject;
	}
}
