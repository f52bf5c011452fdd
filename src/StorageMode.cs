/*
 * Combinable storage bits where ReadWriteCreate (0x7) is Read | Write | Create and WriteCreate
 * (0x6) is Write | Create.
 */
using System;

[Flags]
internal enum StorageMode : int {
   ReadWriteCreate = 0x7,
   WriteCreate = 0x6,
   Read = 0x1,
   Write = 0x2,
   Create = 0x4,
   Append = 0x8,
   Shared = 0x10,
   Exclusive = 0x20,
   Temporary = 0x40,
   Hidden = 0x80
}
