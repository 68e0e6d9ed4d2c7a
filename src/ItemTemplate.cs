using System.Collections.Generic;

/// <summary>
/// The ball skins, a row each in Resources/Data/ItemTemplate.txt: key, LockType (in
/// GameManager.LockType's order), coin price, purchase key.
/// </summary>
public class ItemTemplate
{
    private static List<ItemTemplate> s_templates;

    public string key;
    public int LockType;
    public int coin;
    public string purchaseKey;

    public static List<ItemTemplate> GetAll()
    {
        if (s_templates == null)
        {
            s_templates = new List<ItemTemplate>();
            foreach (string[] row in CandyUtils.LoadTable("Data/ItemTemplate"))
                s_templates.Add(new ItemTemplate { key = row[0], LockType = int.Parse(row[1]), coin = int.Parse(row[2]), purchaseKey = row[3] });
        }
        return s_templates;
    }

    public static ItemTemplate Tem(string key)
    {
        return GetAll().Find(tem => tem.key == key);
    }
}
