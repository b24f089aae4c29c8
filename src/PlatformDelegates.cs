/// <summary>
/// Three callback signatures: purchase success, which takes a SKU id, and two that take no
/// arguments.
/// </summary>
public delegate void OnPurcasePackageSuccess(string skuId);

public delegate void OnFullSCreenExitClosedListener();

public delegate void OnUnityAdsFinish();
