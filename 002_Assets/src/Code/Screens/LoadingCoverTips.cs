/*
 * Shows a random tip on the loading cover. A ScriptableObject holds a text prefab and the tip
 * strings, and LoadingCoverTips instantiates that prefab under the cover's transform and fills it
 * with a tip on construction.
 */
using System;
using Assets.Code.Screens;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using com.beltelor.TLPLib.validations;

namespace Code.Screens {
  [Serializable] public class LoadingCoverTipsOpt : UnityOption<LoadingCoverTipsBinding> {}
  
  public class LoadingCoverTipsBinding : ScriptableObject {
    [SerializeField, NotNull] private TextPrefab _tipHolder;
    public TextPrefab tipHolder => _tipHolder;

    public string[] tips => _tips;
    [SerializeField, NotNull, NonEmpty] private string[] _tips = F.emptyArray<string>();
  }

  public class LoadingCoverTips {
    private readonly LoadingCoverTipsBinding backing;
    private readonly Text holder;

    public LoadingCoverTips(LoadingCoverTipsBinding backing, LoadingCoverBinding coverBinding) {
      this.backing = backing;
      // Passing false places the prefab by its local layout under the cover instead of keeping its
      // world position.
      holder = UnityEngine.Object.Instantiate(backing.tipHolder.prefab, coverBinding.transform, false);
      changeTip();
    }

    public void changeTip() {
      // An empty tips array yields no random pick, so the label is cleared to an empty string.
      holder.text = backing.tips.random().valueOut(out var txt) ? txt : "";
    }

    public void setActive(Boolean enabled) {
      holder.gameObject.SetActive(enabled);
    }
  }
}
