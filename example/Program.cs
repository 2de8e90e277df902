/*
 * Drives scene map1 from standard input. Main builds the scene, using the mobile layout when an
 * argument is exactly "mobile", prints screen, then answers each line until input ends. For each
 * line, command either holds keys in Input.held for N calls of Engine.runFrame, or calls a public
 * method on a named object's script by reflection. It then replies with screen, a one-line summary
 * read fresh from Engine.objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

// Does Unity's part for map1: runs the frames, holds the typed keys, clicks buttons and prints the screen.
public static class Program
{
    public static void Main(string[] args)
    {
        map1.load(args.Contains("mobile"));
        Console.WriteLine(screen());
        string line;
        while((line = Console.ReadLine()) != null)
        {
            // Blank lines and lines starting with "#" print nothing, which also means command
            // never gets an empty word list and words[0] is always there.
            if(line.Trim() != "" && !line.Trim().StartsWith("#"))
            {
                Console.WriteLine(command(line));
            }
        }
    }

    // "N [KEY ...]" runs N frames with those keys held; "click OBJECT METHOD [INT]" presses a button.
    public static string command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int frames;
        if(words[0] == "click" && words.Length > 2)
        {
            // The first object with that name is used whether or not it is active. The chosen
            // script must sit on an object of that same name and have a public method named by the
            // third word.
            MonoBehaviour script = find(words[1])?.GetComponentsInChildren<MonoBehaviour>(true).FirstOrDefault(s => s.gameObject.name == words[1] && s.GetType().GetMethod(words[2]) != null);
            if(script == null)
            {
                return "no button " + words[1] + " " + words[2];
            }
            // Each later word must parse as an int and their count must fit the method, otherwise
            // int.Parse or Invoke throws; "click X M 3" passes just 3.
            script.GetType().GetMethod(words[2]).Invoke(script, words.Skip(3).Select(word => (object)int.Parse(word)).ToArray());
            // A called method may only have requested a scene; this builds it now, so the reply
            // already shows it without a frame running.
            SceneManager.loadPending();
        }
        else if(int.TryParse(words[0], out frames))
        {
            // Keys last for this command only and are cleared afterwards. "5 W Jump" holds W and
            // Jump for five frames, and an N of 0 prints the screen without running a frame.
            Input.held = new HashSet<string>(words.Skip(1));
            for(int i = 0; i < frames; i++)
            {
                Engine.runFrame();
            }
            Input.held.Clear();
        }
        else
        {
            return "commands: N [W A S D Jump Grind Restart] | click OBJECT METHOD [INT]";
        }
        return screen();
    }

    public static GameObject find(string name)
    {
        return Engine.objects.FirstOrDefault(o => o.name == name);
    }

    public static string screen()
    {
        // find ignores activity, so the player is still found and reported as "hidden" while
        // inactive. A scene without player, wardrobe, board or mainCamera would throw here.
        playerController rider = find("player").GetComponent<playerController>();
        Animator animator = rider.animator;
        IEnumerable<Text> texts = Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Text>()).Where(t => t != null);
        return "shown: " + string.Join(" ", map1.canvases.Where(name => find(name).activeInHierarchy))
            + " | texts: " + string.Join(", ", texts.Select(t => t.gameObject.name + " " + t.text))
            + " | rider: " + (rider.gameObject.activeInHierarchy ? "" : "hidden ") + rider.transform.position + " speed " + rider.curSpeed.ToString("F1")
            + " trick " + animator.GetInteger("trick") + (animator.GetBool("grounded") ? " grounded" : " air") + (animator.GetBool("dead") ? " dead" : "") + (rider.isGrinding ? " grinding" : "")
            + " keys" + (rider.keyW ? " W" : "") + (rider.keyA ? " A" : "") + (rider.keyS ? " S" : "") + (rider.keyD ? " D" : "") + (rider.keyJump ? " Jump" : "") + (rider.keyGrind ? " Grind" : "")
            + " | cosmetics: " + string.Join(" ", find("wardrobe").GetComponent<cosmeticHandler>().cosmetics.Where(c => c.activeSelf).Select(c => c.name))
            + " | board: " + find("board").GetComponent<Renderer>().materials[2].name
            + " | camera: " + find("mainCamera").transform.position
            + " | effect: " + (Engine.screen?.material?.name ?? "none");
    }
}
