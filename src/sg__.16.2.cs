/*
 * Declares a single interface with one parameterless void member.
 */
using SpreadsheetGear;

interface sg_䟬 { void 裷(); }
