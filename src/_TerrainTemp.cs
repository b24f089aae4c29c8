// temporary scaffold, replaced by the real view
public class TerrainSelectView : QuavaVan.BaseView { public void OnBackBtnClick() { } }
