/*
 * Loads one Unity asset from Resources at a path made of a directory and a name, throwing when
 * nothing is found there. The asynchronous load runs the synchronous one and wraps its result in a
 * future. LoaderExts.map wraps any loader so that both of its loads pass the asset through a
 * mapper.
 */
using System;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Filesystem;
using UnityEngine;
using Object = UnityEngine.Object;

namespace com.beltelor.TLPLib.ResourceReference {
  public enum LoadPriority : byte { Low, High }

  /// <summary>Loads one asset.</summary>
  public interface IAssetLoader<A> {
    /// <summary>Throws when the asset can't be loaded.</summary>
    A loadSync();
    Future<A> loadAsync(LoadPriority priority);
  }

  /// <summary>
  /// Loads an asset from Resources by directory and name. buildDir is where the asset is written
  /// in the project when the game is built.
  /// </summary>
  public class AssetLoader<A> : IAssetLoader<A> where A : Object {
    public readonly string resourceName, resourceDir;
    public readonly PathStr buildDir;

    public AssetLoader(string resourceName, string resourceDir, PathStr buildDir) {
      this.resourceName = resourceName;
      this.resourceDir = resourceDir;
      this.buildDir = buildDir;
    }

    /// <summary>
    /// For example, resourceDir "ui" and resourceName "logo" give "ui/logo", while a null or empty
    /// resourceDir gives just "logo".
    /// </summary>
    public string resourcePath => string.IsNullOrEmpty(resourceDir) ? resourceName : resourceDir + "/" + resourceName;

    public A loadSync() {
      var a = Resources.Load<A>(resourcePath);
      // The test uses Unity's Object truth check, so a null result from Resources.Load throws.
      if (!a) throw new Exception($"Can't load {typeof(A).Name} from Resources at '{resourcePath}'");
      return a;
    }

    public Future<A> loadAsync(LoadPriority priority) => Future.successful(loadSync());

    public override string ToString() => $"{nameof(AssetLoader<A>)}({resourcePath})";
  }

  public static class LoaderExts {
    class Mapped<A, B> : IAssetLoader<B> {
      readonly IAssetLoader<A> loader;
      readonly Func<A, B> mapper;

      public Mapped(IAssetLoader<A> loader, Func<A, B> mapper) {
        this.loader = loader;
        this.mapper = mapper;
      }

      public B loadSync() => mapper(loader.loadSync());
      /// <summary>
      /// The mapper runs only once the inner loader's future completes.
      /// </summary>
      public Future<B> loadAsync(LoadPriority priority) => loader.loadAsync(priority).map(a => mapper(a));
    }

    public static IAssetLoader<B> map<A, B>(this IAssetLoader<A> loader, Func<A, B> mapper) =>
      new Mapped<A, B>(loader, mapper);
  }
}
