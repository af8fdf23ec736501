using System;

namespace FenbeTro.CLR {
   internal class Marshal {
      public static unsafe string String(std.NativeStringBuffer* s) {
         // The length is cast to int because the string constructor takes an int count.
         return new string(Module1.pb(s), 0, (int)Module1.pf(s));
      }
   }
}
