using System;

namespace Assets.modules.module_attributes {
  /// <summary>
  /// Marks a member that the engine or a scene calls by name (a Unity event, an animation event),
  /// so that nothing in the code seems to call it.
  /// </summary>
  [AttributeUsage(AttributeTargets.All)]
  public sealed class UsedImplicitlyAttribute : Attribute {}
}
