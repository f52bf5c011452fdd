/*
 * Session that opens and closes, reads named values synchronously or asynchronously, reads all
 * content as one string, and sets a named value with a format.
 */
using System.Threading.Tasks;

internal interface ISession {
   [System.Runtime.CompilerServices.SpecialName]
   bool IsOpen();

   void Open();

   void Close();

   Task<object> GetValueAsync(string name);

   object GetValue(string name);

   Task<string> ReadAllAsync();

   void SetValue(object value, string name, string format);
}
