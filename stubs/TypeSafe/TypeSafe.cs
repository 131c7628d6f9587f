// Stand-in for the TypeSafe asset's runtime: the layer and scene values its generated SRLayers and SRScenes hold.
namespace TypeSafe {
  public struct Layer {
    public readonly int index;

    public Layer(int index) { this.index = index; }

    public int mask => 1 << index;

    public static implicit operator int(Layer layer) => layer.index;
  }

  /// <summary>A scene in the build: its name and its build index.</summary>
  public struct Scene {
    public readonly string name;
    public readonly int index;

    public Scene(string name, int index) {
      this.name = name;
      this.index = index;
    }

    public static implicit operator int(Scene scene) => scene.index;
  }
}
