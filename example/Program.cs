// Does Unity's part for PlayerController: builds the player's objects, feeds input and sends
// the script its messages. Reads lines "STEPS [KEY...] [mouse=X,Y] [click] [fade=R,G,B,A] [air]".
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Stands in for the engine. The constructor builds the scene and sends Start, Run turns one input
/// line into held keys, axes and fade targets, Step sends one frame of messages, and State reports
/// the result. Input and Physics are static, so every Host in the process shares them.
/// </summary>
public class Host
{
    public const string Usage = "STEPS [KEY...] [mouse=X,Y] [click] [fade=R,G,B,A] [air]";

    public PlayerController player;
    public Collider floor;

    //Builds the scene and sends Start
    public Host()
    {
        // Clearing the static box list first drops the floors and roofs of any earlier Host from
        // this scene's checks.
        Physics.boxes.Clear();
        GameObject ground = new GameObject("Floor");
        ground.transform.position = new Vector3(0, -0.5f, 0);
        // The floor is one unit thick and centred half a unit down, so its top face lies at y = 0.
        ground.transform.localScale = new Vector3(100, 1, 100);
        floor = ground.AddComponent<Collider>();

        GameObject body = new GameObject("Player");
        body.transform.position = new Vector3(0, 1, 0);
        body.AddComponent<Rigidbody>();
        // A CapsuleCollider is not exactly a Collider, so AddComponent keeps it out of
        // Physics.boxes and the player's body never meets its own checks.
        body.AddComponent<CapsuleCollider>();
        player = body.AddComponent<PlayerController>();
        player.cameraObject = new GameObject("Camera");
        player.crouchcam = new GameObject("CrouchCam");
        player.movedir = new GameObject("MoveDir");
        player.Groundchecker = new GameObject("Groundchecker");
        player.armcollision = new GameObject("ArmCollision");
        player.fader = new GameObject("Fader");
        player.fader.AddComponent<Renderer>();
        player.devtestFallonMouse_2 = true;
        Send("Start");
    }

    public void Send(string message, params object[] args)
    {
        // GetMethod is asked only for non-public instance methods, so a public handler of that
        // name is not found.
        typeof(PlayerController).GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(player, args);
    }

    //One frame; air lifts the Groundchecker off the floor and stops the floor's contact
    public void Step(bool air = false)
    {
        // Clearing first makes the reported force the sum of this frame's calls alone.
        player.GetComponent<Rigidbody>().force = new Vector3(0, 0, 0);
        // At y = 0 the Groundchecker sits on the floor's top face; at y = 5 it is 5 units above
        // it.
        player.Groundchecker.transform.position = new Vector3(0, air ? 5 : 0, 0);
        Send("Update");
        Send("FixedUpdate");
        if (!air) { Send("OnCollisionStay", new Collision { collider = floor }); }
        // Clicks last one frame, as GetMouseButtonDown does; held keys and axes stay until the
        // next Run.
        Input.clicked.Clear();
    }

    public string State()
    {
        Transform cam = player.cameraObject.transform;
        Rigidbody body = player.GetComponent<Rigidbody>();
        Color fade = player.fader.GetComponent<Renderer>().material.color;
        return string.Format(CultureInfo.InvariantCulture,
            "pitch {0:0.###} yaw {1:0.###} force ({2:0.###}, {3:0.###}, {4:0.###}) gravity {5} drag {6} {7} height {8:0.###} crouchcam {9:0.###} fader {10:0.###} {11:0.###} {12:0.###} {13:0.###} controlling {14}",
            cam.localEulerAngles.x, cam.localEulerAngles.y, body.force.x, body.force.y, body.force.z, body.useGravity,
            body.drag, body.constraints, player.GetComponent<CapsuleCollider>().height, player.crouchcam.transform.localPosition.y,
            fade.r, fade.g, fade.b, fade.a, player.controlling);
    }

    //Runs one input line, or answers with the usage line
    public string Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A negative count parses, runs no frame, and still clears input and returns the state.
        if (words.Length == 0 || !int.TryParse(words[0], out int steps)) { return Usage; }
        Input.held.Clear();
        Input.axes.Clear();
        bool click = false, air = false;
        foreach (string word in words[1..])
        {
            // Only the text after the first '=' is split. So mouse=3 throws
            // IndexOutOfRangeException at F(1), and fade=1,x throws FormatException after red is
            // already set; Main answers both with the usage line.
            string[] v = word.Contains('=') ? word.Split('=')[1].Split(',') : new string[0];
            float F(int i) => float.Parse(v[i], CultureInfo.InvariantCulture);
            if (word.StartsWith("mouse=")) { Input.axes["Mouse X"] = F(0); Input.axes["Mouse Y"] = F(1); }
            else if (word.StartsWith("fade="))
            {
                player.fadeTargetRed = F(0);
                player.fadeTargetGreen = F(1);
                player.fadeTargetBlue = F(2);
                player.fadeTargetAlpha = F(3);
            }
            else if (word == "click") { click = true; }
            else if (word == "air") { air = true; }
            else { Input.held.Add(word.Replace('_', ' ')); }
        }
        for (int i = 0; i < steps; i++)
        {
            // The click goes in only for the first frame and Step clears it, so "3 click" presses
            // once.
            if (click && i == 0) { Input.clicked.Add(1); }
            Step(air);
        }
        return State();
    }

    static void Main()
    {
        Host host = new Host();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try { Console.WriteLine(host.Run(line)); }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) { Console.WriteLine(Usage); }
        }
    }
}
