/// <summary>
/// Names and ids of the built-in document properties, where each id is the position of its
/// definition in BuiltinDocumentProperties.BuiltinDefinitions and the order in which entries are
/// sorted; Count is the number of ids.
/// </summary>
internal sealed class BuiltinPropertyIds
{
  internal const string TitleName = "Title";
  internal const int TitleId = 0;
  internal const string SubjectName = "Subject";
  internal const int SubjectId = 1;
  internal const string AuthorName = "Author";
  internal const int AuthorId = 2;
  internal const string KeywordsName = "Keywords";
  internal const int KeywordsId = 3;
  internal const string CommentsName = "Comments";
  internal const int CommentsId = 4;
  internal const string LastAuthorName = "Last author";
  internal const int LastAuthorId = 5;
  internal const string RevisionNumberName = "Revision number";
  internal const int RevisionNumberId = 6;
  /// <summary>
  /// Equals TitleId, and the Title property accessors use it as the id of the first definition.
  /// </summary>
  internal const int FirstId = 0;
  internal const string LastPrintDateName = "Last print date";
  internal const int LastPrintDateId = 7;
  internal const string CreationDateName = "Creation date";
  internal const int CreationDateId = 8;
  internal const string LastSaveTimeName = "Last save time";
  internal const int LastSaveTimeId = 9;
  internal const string CategoryName = "Category";
  internal const int CategoryId = 10;
  internal const string ContentStatusName = "Content status";
  internal const int ContentStatusId = 11;
  internal const string LanguageName = "Language";
  internal const int LanguageId = 12;
  internal const string DocumentVersionName = "Document version";
  internal const int DocumentVersionId = 13;
  internal const int Count = 14;
}
