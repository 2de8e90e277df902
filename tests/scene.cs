using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays map1 as the start builds it, with a PlayerPrefs file of its own.
public class scene : IDisposable
{
    public scene()
    {
        Console.SetError(TextWriter.Null);
        PlayerPrefs.path = Path.GetTempFileName();
        map1.load(false);
    }

    public void Dispose()
    {
        File.Delete(PlayerPrefs.path);
    }

    protected string run(string line)
    {
        return Program.command(line);
    }

    protected T get<T>(string name) where T : Component
    {
        return Program.find(name).GetComponent<T>();
    }

    protected playerController rider
    {
        get { return get<playerController>("player"); }
    }

    protected bool shown(string name)
    {
        return Program.find(name).activeInHierarchy;
    }

    // A fully charged jump; the keys are tapped one frame each once the rider is in the air.
    protected void jump(int framesBeforeTrick, params string[] keys)
    {
        run("25 Jump");
        run("1");
        run(framesBeforeTrick.ToString());
        foreach(string key in keys)
        {
            run("1 " + key);
        }
    }

    protected void land()
    {
        for(int i = 0; i < 200 && !rider.landed; i++)
        {
            run("1");
        }
    }
}
