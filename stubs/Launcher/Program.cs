// Stand-in for the Android OS's part: starts the head's MainLauncher activity, then reads
// "sleep" and "resume" lines (the user switching apps) until the end of input.
using System;
using Android.App;
using Cysaria.Consumer.Mobile.Droid;

var activity = Activity.LaunchMain(typeof(MainActivity).Assembly);

string line;
while ((line = Console.ReadLine()) != null)
{
    switch (line.Trim())
    {
        case "sleep":
            activity.PerformPause();
            break;
        case "resume":
            activity.PerformResume();
            break;
    }
}
