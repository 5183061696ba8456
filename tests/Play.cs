using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the host does, on a data folder of its own, and reads what the player sees.</summary>
public abstract class Play : IDisposable
{
    readonly string data = Directory.CreateTempSubdirectory("game-test").FullName;
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();

    protected Play()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", data);
        Console.SetOut(output);
        Host.Start();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Directory.Delete(data, true);
    }

    protected string Output => output.ToString();
    protected static void Do(params string[] commands) => Array.ForEach(commands, c => Host.Run(c));
    protected void Restart()
    {
        Host.Run("quit");
        Host.Start();
    }

    /// <summary>An object by name, or by "Parent/Name" where two share a name.</summary>
    protected static GameObject Find(string name) =>
        name.Split('/').Aggregate((GameObject)null, (from, part) => PlayerLoop.Objects(from, true).First(g => g.name == part));
    protected static T Get<T>() => PlayerLoop.Objects(null, true).SelectMany(g => g.GetComponents<T>()).First();
    protected static string Text(string name) => Find(name).GetComponent<Text>().text;
    protected static bool Shown(string name) => Find(name).activeInHierarchy;
    protected static int Balance => int.Parse(Text("BPText"));
    protected static string Sprite(string name) => Find(name).GetComponent<Image>().sprite?.name;

    /// <summary>Opens case id and waits until the roulette has stopped.</summary>
    protected static void OpenCase(int id) => Do("call OpenCase.UpdateCaseMenu " + id, "call OpenCase.OpenCaseID", "wait 5");

    protected static void GiveItems(int count, int rare, int caseId, int price = 100)
    {
        for (int i = 0; i < count; i++)
            Get<InventoryManager>().InvItems.Add(new InventoryItem { ItemName = "Item" + i, ItemImg = "StreetCase/Tin Badge", BPprice = price, Rare = rare, CaseID = caseId });
    }
}
