/*
 * Runs a Scene at the console, printing its state after start and after each command line until
 * input ends.
 */
using System;

public static class Program
{
    public static void Main()
    {
        Scene scene = new Scene();
        scene.Start();
        Console.WriteLine(scene.Show());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            scene.Command(line.Trim());
            Console.WriteLine(scene.Show());
        }
    }
}
