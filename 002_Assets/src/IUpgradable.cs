using System.Collections.Immutable;
using com.beltelor.TLPLib.Functional;
using static Code.Blocks.MiningTools;

/// <summary>Something that can be upgraded whatever its data: the tool it is, if any.</summary>
public interface IUpgradable {
    Option<MiningTool> miningTool { get; }
}

/// <summary>
/// An upgrade: its starting value and the levels it can be raised through, in order. Its level is
/// saved under preferencesKey.
/// </summary>
public interface IUpgradable<Data, DataWithPrice> : IUpgradable where DataWithPrice : LevelData<Data> {
    string title { get; }
    string description { get; }
    string preferencesKey { get; }
    Data initialValue { get; }
    ImmutableList<DataWithPrice> levels { get; }
}

/// <summary>An upgrade built in code.</summary>
public class Upgradable<Data, DataWithPrice> : IUpgradable<Data, DataWithPrice> where DataWithPrice : LevelData<Data> {
    public string title { get; }
    public string description { get; }
    public string preferencesKey { get; }
    public Data initialValue { get; }
    public ImmutableList<DataWithPrice> levels { get; }
    public Option<MiningTool> miningTool { get; }

    public Upgradable(
        string title, string description, string preferencesKey, Data initialValue,
        ImmutableList<DataWithPrice> levels, Option<MiningTool> miningTool
    ) {
        this.title = title;
        this.description = description;
        this.preferencesKey = preferencesKey;
        this.initialValue = initialValue;
        this.levels = levels;
        this.miningTool = miningTool;
    }

    public override string ToString() => $"{nameof(Upgradable<Data, DataWithPrice>)}({preferencesKey})";
}
