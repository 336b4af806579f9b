/// <summary>
/// Content unlocked by store items; StoreManager calls BindToItem once the items are loaded.
/// </summary>
public interface IPurchasableContent
{
	void BindToItem();
}
