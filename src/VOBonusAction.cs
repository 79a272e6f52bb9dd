/*
 * Serializable data of a bonus action: its name, coin count and card integers.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

[Serializable, JsonObject]
public class VOBonusAction
{
    public VOBonusAction()
    {
    }

    public List<int> Cards { get; set; }

    public int Coins { get; set; }
    public string Name { get; set; }
}
