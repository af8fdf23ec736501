using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Serialization;
using System.Security.Policy;
using System.Security.Permissions;
using System.Security;
using System.Threading;

#pragma warning disable 169
/// <summary>
/// The Size attribute, not the single field, fixes the struct's size. Here it is 35 bytes even
/// though a long is 8, and the runtime pads the rest. The contents belong to native code and are
/// never read field by field from managed code.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 35), NativeCppClass, UnsafeValueType]
internal struct OpaqueLongBlock35 {
   private long _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 36), NativeCppClass, UnsafeValueType]
internal struct OpaqueLongBlock36 {
   private long _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 45), UnsafeValueType, NativeCppClass]
internal struct OpaqueLongBlock45 {
   private long _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 47), UnsafeValueType, NativeCppClass]
internal struct OpaqueLongBlock47 {
   private long _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 64), NativeCppClass, UnsafeValueType]
internal struct OpaqueLongBlock64 {
   private long _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 68), NativeCppClass, UnsafeValueType]
internal struct OpaqueLongBlock68 {
   private long _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 69), UnsafeValueType, NativeCppClass]
internal struct OpaqueLongBlock69 {
   private long _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 70), UnsafeValueType, NativeCppClass]
internal struct OpaqueLongBlock70 {
   private long _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 82), NativeCppClass, UnsafeValueType]
internal struct OpaqueLongBlock82 {
   private long _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 85), NativeCppClass, UnsafeValueType]
internal struct OpaqueLongBlock85 {
   private long _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 88), UnsafeValueType, NativeCppClass]
internal struct OpaqueLongBlock88 {
   private long _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 91), NativeCppClass, UnsafeValueType]
internal struct OpaqueLongBlock91 {
   private long _storage;
}
/// <summary>
/// These int-backed blocks follow the same rule: the declared Size sets the byte count, and the
/// field only gives the struct a member.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20), NativeCppClass]
internal struct OpaqueIntBlock20A {
   private int _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 28), NativeCppClass]
internal struct OpaqueIntBlock28A {
   private int _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 12), NativeCppClass]
internal struct OpaqueIntBlock12A {
   private int _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 20), NativeCppClass]
internal struct OpaqueIntBlock20B {
   private int _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 28), NativeCppClass]
internal struct OpaqueIntBlock28B {
   private int _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 36), NativeCppClass]
internal struct OpaqueIntBlock36 {
   private int _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 76), NativeCppClass]
internal struct OpaqueIntBlock76 {
   private int _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 12), NativeCppClass]
internal struct OpaqueIntBlock12B {
   private int _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 84), NativeCppClass]
internal struct OpaqueIntBlock84 {
   private int _storage;
}
/// <summary>
/// These are opaque 8-byte slots, used only as placeholders for pointers to native interfaces.
/// Nothing in managed code reads them.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct ICLRRuntimeHost {
   private long _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct ICorRuntimeHost {
   private long _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct IUnknown {
   private long _storage;
}
/// <summary>
/// This is 16 bytes, two pointer-sized slots, held opaque in the same way.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
internal struct _EXCEPTION_POINTERS {
   private long _storage;
}
/// <summary>
/// A 16-byte opaque block whose only member is an int. Its bytes are not meant to be read through
/// that field.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass, UnsafeValueType]
internal struct _GUID {
   private int _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct _Mbstatet {
   private int _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass, UnsafeValueType]
internal struct __s_GUID {
   private int _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 36), UnsafeValueType, NativeCppClass]
internal struct _s__CatchableType {
   private int _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 36), NativeCppClass, UnsafeValueType]
internal struct _s__RTTIBaseClassDescriptor {
   private int _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 20), NativeCppClass]
internal struct _s__RTTIClassHierarchyDescriptor {
   private int _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 36), NativeCppClass]
internal struct _s__RTTICompleteObjectLocator2 {
   private int _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 28), NativeCppClass]
internal struct _s__ThrowInfo {
   private int _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct OpaqueLongBlock8 {
   private long _storage;
}

namespace std {
   [StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
   internal struct _Fac_node {
      private long _storage;
   }
   [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
   internal struct _Facet_base {
      private long _storage;
   }
   [StructLayout(LayoutKind.Sequential, Size = 32), UnsafeValueType, NativeCppClass]
   internal struct OpaqueLongBlock32 {
      private long _storage;

      /// <summary>
      /// Explicit layout with one field at offset 0 keeps the full 16 bytes as a single overlay
      /// area inside the outer 32-byte block.
      /// </summary>
      [StructLayout(LayoutKind.Explicit, Size = 16), NativeCppClass, CLSCompliant(false), UnsafeValueType]
      public struct _Bxty {
         [FieldOffset(0)]
         private long _storage;
      }
   }
}

namespace CrtImplementationDetails {
   [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
   internal struct LanguageSupport {
      private long _storage;
   }
}
#pragma warning restore 169

namespace CrtImplementationDetails {
   /// <summary>
   /// Exception type thrown when module initialization fails.
   /// </summary>
   [Serializable]
   internal class ModuleLoadException : Exception {
      /// <summary>
      /// This text is meant to be used as the message when a second failure happens while the first
      /// load failure is being handled.
      /// </summary>
      public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

      /// <summary>
      /// Initializes a new instance of the <c>module_load_exception</c> class
      /// with serialized data.
      /// </summary>
      ///
      /// <param name="info">
      /// The object that holds the serialized object
      /// data.
      /// </param>
      ///
      /// <param name="context">
      /// The contextual information about the source or
      /// destination.
      /// </param>
      protected ModuleLoadException(SerializationInfo info, StreamingContext context)
         : base(info, context) {
      }

      /// <summary>
      /// Initializes a new instance of the <c>module_load_exception</c> class.
      /// </summary>
      ///
      /// <param name="message">
      /// The error message that explains the reason for the exception or null.
      /// </param>
      ///
      /// <param name="innerException">
      /// The exception that is the cause of the current exception or null.
      /// </param>
      public ModuleLoadException(string message, Exception innerException)
         : base(message, innerException) {
      }

      /// <summary>
      /// Initializes a new instance of the <c>module_load_exception</c> class.
      /// </summary>
      ///
      /// <param name="message">
      /// The error message that explains the reason for the exception or null.
      /// </param>
      public ModuleLoadException(string message)
         : base(message) {
      }
   }

   /// <summary>
   /// Exception type thrown when C++ FT exception handler throws.
   /// </summary>
   [Serializable]
   internal class ModuleLoadExceptionHandlerException : ModuleLoadException {
      /// <summary>
      /// {0} is the runtime type, {1} the message, {2} the inner (primary) exception and {3} the
      /// nested one. Any missing part is shown as an empty string rather than "null".
      /// </summary>
      const string formatString = "\n"
                                                          + "{0}: {1}\n"
                                                          + "--- Start of primary exception ---\n"
                                                          + "{2}\n"
                                                          + "--- End of primary exception ---\n"
                                                          + "\n"
                                                          + "--- Start of nested exception ---\n"
                                                          + "{3}\n"
                                                          + "--- End of nested exception ---\n";

      /// <summary>
      /// Initializes a new instance of the <c>module_load_exception</c> class
      /// with serialized data.
      /// </summary>
      ///
      /// <param name="info">
      /// The object that holds the serialized object
      /// data.
      /// </param>
      ///
      /// <param name="context">
      /// The contextual information about the source or
      /// destination.
      /// </param>
      protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context)
         : base(info, context) {
         // This reads the value written under the same key in GetObjectData. The key strings must
         // match, or deserialization throws.
         NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
      }

      /// <summary>
      /// Initializes a new instance of the
      /// <c>module_load_exception_handler_exception</c> class.
      /// </summary>
      ///
      /// <param name="message">
      /// The error message that explains the reason for the exception or null.
      /// </param>
      ///
      /// <param name="innerException">
      /// The exception that is the cause of the current exception or null.
      /// </param>
      ///
      /// <param name="nestedException">
      /// The exception that is the cause of the current exception or null.
      /// </param>
      public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException)
         : base(message, innerException) {
         // Both causes are kept side by side. The inner exception is the primary failure, and the
         // nested exception is the one thrown while handling it.
         NestedException = nestedException;
      }

      /// <summary>
      /// Gets or sets the nested exception object.
      /// </summary>
      public Exception NestedException {
         get {
            return m_nested;
         }
         set {
            m_nested = value;
         }
      }

      /// <summary>
      /// Returns a string representation of the exception.
      /// </summary>
      ///
      /// <returns>
      /// A string representation of the exception.
      /// </returns>
      public override string ToString() {
         // Null checks keep ToString from throwing when the message or either exception is absent.
         return string.Format(formatString, GetType(), Message != null ? Message : string.Empty, InnerException != null ? InnerException.ToString() : string.Empty, NestedException != null ? NestedException.ToString() : string.Empty);
      }

      /// <summary>
      /// When overridden in a derived class, sets the SerializationInfo with
      /// information about the exception.
      /// </summary>
      ///
      /// <param name="info">
      /// The <c>System.Runtime.Serialization.SerializationInfo</c> that holds
      /// the serialized object data about the exception being thrown.
      /// </param>
      ///
      /// <param name="context">
      /// The described in <c>System.Runtime.Serialization.StreamingContext</c>
      /// that contains contextual information about the source or destination.
      /// </param>
      [SecurityCritical]
      public override void GetObjectData(SerializationInfo info, StreamingContext context) {
         // The base data is written first so the standard exception fields are restored by the
         // base serialization constructor.
         base.GetObjectData(info, context);
         info.AddValue("NestedException", NestedException, typeof(Exception));
      }

      Exception m_nested;
   }

   /// <summary>
   /// Runs the registered handlers when the application domain is
   /// unloaded or the process exits.
   /// </summary>
   internal class ModuleUninitializer : Stack {
      /// <summary>
      /// Creates the single instance of the class.
      /// </summary>
      [SecurityCritical]
      static ModuleUninitializer() {
         // The static constructor makes exactly one instance, and its events are hooked the first
         // time the type is touched.
         _ModuleUninitializer = new ModuleUninitializer();
      }

      /// <summary>
      /// Hooks the instance up to the domain unload and process exit events.
      /// </summary>
      [SecuritySafeCritical]
      private ModuleUninitializer() {
         // The same delegate is attached to both events, so each event that is raised runs the
         // whole handler stack.
         EventHandler singletonDomainUnload = new EventHandler(SingletonDomainUnload);
         AppDomain.CurrentDomain.DomainUnload += singletonDomainUnload;
         AppDomain.CurrentDomain.ProcessExit += singletonDomainUnload;
      }

      /// <summary>
      /// Adds an event handler to the singleton.
      ///
      /// Thread synchronization is applied.
      /// </summary>
      /// <param name="handler">
      /// Eventhandler object being passed over when an event happens.
      /// </param>
      [SecuritySafeCritical]
      internal void AddHandler(EventHandler handler) {
         // Registration and the shutdown run take the same lock, so a handler cannot be pushed
         // while the stack is being walked.
         lock (@lock) {
            // The handler is prepared when it is added, so running it at shutdown does not need to
            // compile code at a point where that may fail.
            RuntimeHelpers.PrepareDelegate(handler);
            Push(handler);
         }
      }

      /// <summary>
      /// Called by the runtime just before the AppDomain is
      /// terminated or the process exits; invokes every registered handler.
      /// </summary>
      [SecurityCritical, PrePrepareMethod]
      private void SingletonDomainUnload(object source, EventArgs arguments) {
         lock (@lock) {
            // Enumerating a Stack yields the newest entry first, so handlers run in reverse order
            // of registration. An exception from one handler stops the ones after it.
            foreach (EventHandler object_uninitializer in this)
               object_uninitializer(source, arguments);
         }
      }

      /// <summary>
      /// A separate static lock object is used instead of the stack itself. It is created before
      /// the static constructor body runs, because field initializers run first.
      /// </summary>
      static object @lock = new object();

      internal static ModuleUninitializer _ModuleUninitializer;
   }
}
