using System;
using UnityEngine;

/// <summary>
/// One level of an upgrade: what the level gives and what it costs. Each upgrade has a
/// serializable subclass for its own data type.
/// </summary>
[Serializable]
public class LevelData<D> {
    [SerializeField] D _data;
    [SerializeField] int _price;

    public D data => _data;
    public int price => _price;

    public LevelData() {}

    public LevelData(D data, int price) {
        _data = data;
        _price = price;
    }

    public override string ToString() => $"{nameof(LevelData<D>)}({nameof(data)}: {data}, {nameof(price)}: {price})";
}
