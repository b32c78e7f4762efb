using System.Collections.Immutable;
using com.beltelor.TLPLib.Functional;
using UnityEngine;
using static Code.Blocks.MiningTools;

/// <summary>
/// An upgrade set up in the editor. Each subclass names its data types and the key its level is
/// saved under; a tool's upgrade also says which tool it is.
/// </summary>
public abstract class UpgradableSO<Data, DataWithPrice> : ScriptableObject, IUpgradable<Data, DataWithPrice>
    where DataWithPrice : LevelData<Data> {
    [SerializeField] string _title, _description;
    [SerializeField] Data _initialValue;
    [SerializeField] DataWithPrice[] _levels = new DataWithPrice[0];

    public string title => _title;
    public string description => _description;
    public Data initialValue => _initialValue;
    public ImmutableList<DataWithPrice> levels => _levels.ToImmutableList();
    public abstract string preferencesKey { get; }
    public virtual Option<MiningTool> miningTool => Option<MiningTool>.None;
}
