// Stand-in for the Spine runtime (Spine, spine-csharp): skeleton data, skeletons, slots, skins,
// attachments, atlases and animation states. It keeps names and state (which animation plays on
// which track, for how long, what each slot shows and its colour); it poses and draws nothing.
// It reads no exported skeleton file, so an animation or skin that the data lacks is taken as a
// blank one of that name, as missing art is blank in the engine stand-in.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Spine {
  public class ExposedList<T> : IEnumerable<T> {
    public T[] Items = new T[0];
    public int Count;

    public void Add(T item) {
      if (Count == Items.Length) Array.Resize(ref Items, Math.Max(4, Items.Length * 2));
      Items[Count++] = item;
    }

    public IEnumerator<T> GetEnumerator() {
      for (var i = 0; i < Count; i++) yield return Items[i];
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }

  public class SkeletonData {
    public ExposedList<SlotData> slots = new ExposedList<SlotData>();
    public ExposedList<Skin> skins = new ExposedList<Skin>();
    public ExposedList<Animation> Animations = new ExposedList<Animation>();

    public Skin FindSkin(string name) {
      foreach (var s in skins) if (s.name == name) return s;
      return null;
    }

    public Animation FindAnimation(string name) {
      foreach (var a in Animations) if (a.name == name) return a;
      return null;
    }
  }

  public class SlotData {
    public string Name;
    // The attachment the slot shows in the setup pose.
    public string attachmentName;
  }

  public class Skin {
    public string name;
    // Attachments by slot index and attachment name.
    public readonly Dictionary<KeyValuePair<int, string>, Attachment> attachments =
      new Dictionary<KeyValuePair<int, string>, Attachment>();

    public Attachment GetAttachment(int slotIndex, string name) {
      Attachment a;
      return name != null && attachments.TryGetValue(new KeyValuePair<int, string>(slotIndex, name), out a) ? a : null;
    }
  }

  public class Animation {
    public string name;
    public float duration;
  }

  public abstract class Attachment {
  }

  public class RegionAttachment : Attachment {
    public object RendererObject;
  }

  public class MeshAttachment : Attachment {
    public object RendererObject;
  }

  public class Slot {
    public SlotData data;
    public SlotData Data => data;
    public Skeleton skeleton;
    public Attachment attachment;
    public float r = 1, g = 1, b = 1, a = 1;

    public Slot(SlotData data, Skeleton skeleton) {
      this.data = data;
      this.skeleton = skeleton;
    }

    public Attachment Attachment {
      get { return attachment; }
      set { attachment = value; }
    }
  }

  public class Skeleton {
    public SkeletonData data;
    public ExposedList<Slot> Slots = new ExposedList<Slot>();
    public Skin skin;
    public float r = 1, g = 1, b = 1, a = 1;

    public Skeleton(SkeletonData data) {
      if (data == null) throw new ArgumentNullException(nameof(data));
      this.data = data;
      foreach (var sd in data.slots) Slots.Add(new Slot(sd, this));
      SetSlotsToSetupPose();
    }

    public Slot FindSlot(string slotName) {
      foreach (var s in Slots) if (s.data.Name == slotName) return s;
      return null;
    }

    public void SetSkin(string skinName) => SetSkin(data.FindSkin(skinName) ?? new Skin { name = skinName });

    // Slots then show the new skin's attachments for their setup attachment names.
    public void SetSkin(Skin newSkin) {
      skin = newSkin;
      SetSlotsToSetupPose();
    }

    void SetSlotsToSetupPose() {
      for (var i = 0; i < Slots.Count; i++) {
        var slot = Slots.Items[i];
        slot.attachment = skin?.GetAttachment(i, slot.data.attachmentName);
        slot.r = slot.g = slot.b = slot.a = 1;
      }
    }
  }

  public class AnimationStateData {
    public SkeletonData SkeletonData { get; }

    public AnimationStateData(SkeletonData skeletonData) { SkeletonData = skeletonData; }
  }

  public class EventData {
    public string name;
  }

  public class Event {
    public EventData Data;
  }

  public class TrackEntry {
    public Animation Animation;
    public bool Loop;
    public float TrackTime;
  }

  public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

  public class AnimationState {
    public AnimationStateData Data { get; }
    readonly List<TrackEntry> tracks = new List<TrackEntry>();

    // Fired for the events of the animations played; the stand-in's animations carry none.
    public event TrackEntryEventDelegate Event;

    public AnimationState(AnimationStateData data) {
      if (data == null) throw new ArgumentNullException(nameof(data));
      Data = data;
    }

    public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) {
      var animation = Data.SkeletonData.FindAnimation(animationName) ?? new Animation { name = animationName };
      while (tracks.Count <= trackIndex) tracks.Add(null);
      return tracks[trackIndex] = new TrackEntry { Animation = animation, Loop = loop };
    }

    public void ClearTrack(int trackIndex) {
      if (trackIndex < tracks.Count) tracks[trackIndex] = null;
    }

    // A track that does not loop ends when its animation has played through.
    public void Update(float delta) {
      for (var i = 0; i < tracks.Count; i++) {
        var t = tracks[i];
        if (t == null) continue;
        t.TrackTime += delta;
        if (!t.Loop && t.TrackTime >= t.Animation.duration) tracks[i] = null;
      }
    }

    // Poses nothing: the stand-in's animations have no timelines.
    public bool Apply(Skeleton skeleton) => tracks.Exists(t => t != null);
  }

  public class AtlasPage {
    public object rendererObject;
  }

  public class AtlasRegion {
    public AtlasPage page;
    public string name;
    public float u, v, u2, v2;
    public int width, height;
  }

  public class Atlas {
    readonly List<AtlasRegion> regions = new List<AtlasRegion>();

    public Atlas(IEnumerable<AtlasRegion> regions) { this.regions.AddRange(regions); }

    public AtlasRegion FindRegion(string name) => regions.Find(r => r.name == name);
  }
}
