/*
 * Callback that takes no arguments and returns nothing.
 */
using System.Runtime.CompilerServices;

internal delegate void SimpleCallback();
