using System;
using System.Collections;
using System.Collections.Generic;

internal partial class Engine
{
}
