using System.Collections.Generic;
using Assets.Code.Screens.Bindings;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace game_general.Utils.Behaviours {
  /// <summary>
  /// A row of blocks, the first few of them active: the dots of a pager, or a fuel gauge. Blocks are
  /// clones of a template, numbered from 1.
  /// </summary>
  public class BlockBar : MonoBehaviour {
    [SerializeField] ToggleBinding block;

    readonly List<ToggleBinding> blocks = new List<ToggleBinding>();
    readonly Subject<int> _click = new Subject<int>();
    int active;

    /// <summary>The number of each block clicked.</summary>
    public IObservable<int> click => _click;

    public uint maxActions {
      set {
        while (blocks.Count < value) {
          var b = block.clone(null, null, transform);
          var number = blocks.Count + 1;
          b.uiClick.subscribe(_ => _click.push(number));
          blocks.Add(b);
        }
        block.gameObject.SetActive(false);
        activeActions = active;
      }
    }

    public int activeActions {
      set {
        active = value;
        for (var i = 0; i < blocks.Count; i++) blocks[i].setEnabled(i < value);
      }
    }
  }
}
