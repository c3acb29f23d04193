// The host example: it plays Unity's part. It registers the scenes and assets, loads "Start", runs frames and reads
// commands, one a line, from standard input (see README.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string prefs = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--prefs" && i + 1 < args.Length)
                prefs = args[++i];
            else if (args[i] == "--seed" && i + 1 < args.Length)
                UnityEngine.Random.seed = int.Parse(args[++i], CultureInfo.InvariantCulture);
        }
        Host.Start(prefs);
        string line;
        while (!Application.isQuit && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            Console.WriteLine("> " + line);
            try
            {
                Commands.Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("! " + e.Message);
            }
        }
        if (!Application.isQuit)
            Application.Quit();
        return 0;
    }
}
