/*
 * Base for commands that run asynchronously: subclasses report availability, active state and
 * support and perform ExecuteAsync, while enabled, visible and executable all follow IsAvailable
 * alone.
 */
using System.Threading.Tasks;
using System.Security.Cryptography;

using SpreadsheetGear;

internal abstract class AsyncCommand
{
internal abstract
bool IsAvailable()
;
internal abstract
bool IsActive()
;
internal abstract
bool IsSupported()
;
internal abstract System.Threading.Tasks.Task<bool> ExecuteAsync(LockedObject lockedObject,CommandArgs args)
;
internal bool IsEnabled(
)
{return IsAvailable();}
internal bool IsVisible(
)
{return IsAvailable();}
internal bool CanExecute(
)
{
return IsAvailable
(
)
;
}
protected AsyncCommand
(
)
{}}
