using System;


/// <summary>
/// Meta language.
/// defines the languages supported.
/// </summary>
[Serializable]
public enum MetaLanguage
{
	/// <summary>
	/// Values are implicit from 0. Reordering members changes stored values.
	/// </summary>
	English,
	French,
	German,
}
