/*
 * Builds a paged level grid. init clones the grid template into carousel pages and fills each page
 * with up to levelsPerScreen button clones. It then hides both templates and wires the optional
 * previous, next and pagination controls to the carousel. Page spacing is recomputed from the
 * panel width whenever its rect changes.
 */
using Assets.Code.Models;
using Assets.Code.UI;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;

namespace Assets.Code.Screens.ScreenElements {
  public class LevelSelectPanelGrid : LevelSelectPanelBase, IScreenElement {
    [SerializeField] GameObject grid;
    [SerializeField] LevelButton button;
    
    [AdvancedInspector.Group("Optional")]
    [SerializeField] GameObject prevPage;
    [AdvancedInspector.Group("Optional")]
    [SerializeField] GameObject nextPage;
    [AdvancedInspector.Group("Optional")]
    [SerializeField] game_general.Utils.Behaviours.BlockBar pagination;

    [SerializeField] Carousel carousel;
    [SerializeField] int levelsPerScreen = 12;

    [SerializeField] int carouselOffset;
    [SerializeField] int carouselMinDistance;

    int totalPages { get { return carousel.elements.Count; } }

    /// <summary>
    /// This hides rather than overrides the base init, so it runs only when called through this
    /// type; a call through a LevelSelectPanelBase reference builds no buttons.
    /// </summary>
    public new void init(WorldModel world) {
      base.init(world);
      var slotsLeftOnPage = 0;
      GameObject panel = null;
      for (var i = 0; i < world.binding.numberOfLevels; ++i) {
        // A new page starts every levelsPerScreen levels. With 12 per page and 30 levels, the
        // pages hold 12, 12 and 6 buttons.
        if (slotsLeftOnPage <= 0) {
          slotsLeftOnPage = levelsPerScreen;
          panel = Instantiate(grid);
          panel.transform.SetParent(carousel.transform, false);
          carousel.elements.Add(panel);
        }
        slotsLeftOnPage -= 1;
        
        var b = Instantiate(button);
        b.transform.SetParent(panel.transform, false);
        b.gameObject.SetActive(true);
        b.onClick.subscribe(_levelButtonClick.push);
        buttons.Add(b);
      }

      button.gameObject.SetActive(false);
      grid.gameObject.SetActive(false);
      refresh();

      if (prevPage) {
        prevPage.uiClick().subscribe(_ => carousel.prevPage());
      }

      if (nextPage) {
        nextPage.uiClick().subscribe(_ => carousel.nextPage());
      }
      
      if (pagination) {
        // Pagination numbers are 1-based and carousel pages are 0-based, hence the minus one here
        // and the plus one below.
        pagination.click.subscribe(number => carousel.setPage(number - 1));
        pagination.maxActions = (uint) totalPages;
        carousel.page.subscribe(index => pagination.activeActions = index + 1);
      }
    }

    protected override void OnRectTransformDimensionsChange() {
      var t = (RectTransform) transform;
      // Spacing is half the width plus the offset, with the minimum as a floor. Width 800 and
      // offset 100 give 500, which is raised to 600 if the minimum is 600.
      carousel.SpaceBetweenSelectedAndAdjacentPages = carousel.SpaceBetweenOtherPages =
        Mathf.Max(carouselMinDistance, t.rect.width / 2 + carouselOffset);
    }
  }
}
