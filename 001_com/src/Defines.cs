/*
 * Build-wide feature switches held as read-only static properties fixed at type initialization;
 * with no setters, changing any switch means editing this class and rebuilding.
 */
using UnityEngine;

public static class Defines {
  public static bool PRO { get; } = false;
  public static bool FREE_TIME { get; } = false;
  public static bool ANALYTICS_DISABLED { get; } = false;
  public static bool NEWSFEED_MOREGAMES { get; } = true;
  public static bool ALL_CONTENT_UNLOCKED { get; } = false;
  public static bool ALL_WORLDS_UNLOCKED { get; } = false;
  public static bool ADV_INS_CHANGES { get; } = true;
  public static bool AMAZON_PLATFORM { get; } = false;

  public static bool DIRECTED_AT_KIDS { get; } = false;
}
