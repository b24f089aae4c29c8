/*
 * Terrain selection context that hands the select scene manager to its view.
 */
using UnityEngine;
using QuavaVan;

public class TerrainSelectContext : BaseContext
{
    public SelectSceneManager selectSceneManager;
    public TerrainSelectContext(SelectSceneManager ssm)
        : base(UIType.TerrainSelect)
    {            
        selectSceneManager = ssm;
    }
}
