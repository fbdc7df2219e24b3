/*
 * Answers a typed command with a reply string, sometimes opening a browser search, fetching a web
 * API or starting or stopping looped audio on the way. sortIntoTopics rewrites free text into
 * fixed phrases such as "play music" that match the branches of getoutput, using
 * doesContainThisWord for whole-word tests. getoutput looks at the first space-separated token, or
 * a numeric alias from 1 to 9, to pick an action. The two static players keep playing across calls
 * until a matching stop command reaches them.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using System.Net;
namespace VrisLightEdition
{
    class commands
    {
        /// <summary>
        /// Shared by the "play music" and "stop music" branches, so a stop in one call ends the
        /// loop started in an earlier one.
        /// </summary>
        static System.Media.SoundPlayer player = new System.Media.SoundPlayer(@"./melody-of-nature-main-6672 (online-audio-converter.com).wav");
        static System.Media.SoundPlayer playermission = new System.Media.SoundPlayer(@"./Mission_ Impossible Fallout Theme Extended by Lorne Balfe_160k (online-audio-converter.com).wav");
        /// <summary>
        /// Tests keywords in a fixed order and returns the first phrase that fits, so "play the
        /// music, stop" gives "play music" because "play" is checked before "stop". Any text with
        /// "music" never reaches the mission test. Input that fits no phrase comes back unchanged.
        /// </summary>
        public static string sortIntoTopics(string input)
        {
            if (doesContainThisWord("weather",input))
            {
                return "weather";
            }
            else
            {
                if(doesContainThisWord("music",input))
                {
                    if(doesContainThisWord("play",input))
                    {
                        return "play music";
                    }
                    else
                    {
                        if(doesContainThisWord("stop", input))
                        {
                            return "stop music";
                        }
                    }
                }else if(doesContainThisWord("mission", input))
                {
                    if (doesContainThisWord("impossible", input))
                    {
                        if (doesContainThisWord("play", input))
                        {
                            return "play mission impossible";
                        }
                        else
                        {
                            if (doesContainThisWord("stop", input))
                            {
                                return "stop mission impossible";
                            }
                        }
                    }
                }
                return input;
            }
        }
        /// <summary>
        /// Matches whole tokens exactly and case-sensitively, so "Music" or "music," do not count
        /// as "music".
        /// </summary>
        public static bool doesContainThisWord(string searchFor, string inWhat)
        {
            string[] split = inWhat.Split(' ');
            foreach(string x in split)
            {
                if(x == searchFor)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// On Unix the URL goes to xdg-open; elsewhere it is passed straight to Process.Start.
        /// </summary>
        public static void openInBrowser(string url)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                System.Diagnostics.Process.Start("xdg-open", url);
            }
            else
            {
                System.Diagnostics.Process.Start(url);
            }
        }
        /// <summary>
        /// Dispatches on spl[0]. Checks run from top to bottom and the first match wins, so
        /// "weather" and "gm" are handled before any two-word command.
        /// </summary>
        public static string getoutput(string input)
        {
            string[] spl = input.Split(' ');
            // The query here keeps the leading word, so "search cats" searches for "search cats".
            if (spl[0] == "search" | spl[0]=="1")
            {
                var words = spl.ToList();
                var query = String.Join(" ", words.ToArray());
                openInBrowser("https://www.google.com/search?q="+System.Web.HttpUtility.UrlEncode(query));
                return "here are the results i found";
            }else if(spl[0]=="google" | spl[0] == "2")
            {
                var words = spl.ToList();
                // Drops the leading "google" or "2", so "google cats" searches for "cats".
                words.RemoveAt(0);
                var query = String.Join(" ", words.ToArray());
                openInBrowser("https://www.google.com/search?q=" + System.Web.HttpUtility.UrlEncode(query));
                return "opened google for you sir";
            }else if(spl[0]=="hi" | spl[0] == "hello" | spl[0] == "good" | spl[0] == "good")
            {    
                return "hello there, how can I help?";
            }else if(spl[0]== "weather" | spl[0] == "3")
            {
                try
                {
                    string json = new WebClient().DownloadString("http://api.weatherstack.com/current?access_key=YOUR_WEATHERSTACK_ACCESS_KEY&query=cairo").Replace("//n", "").Trim();
                    dynamic data = JsonConvert.DeserializeObject(json);
                    // Any failure, whether a network error or a missing JSON field on the dynamic
                    // object, lands in the catch below.
                    return "tempreture is "+data["current"]["temperature"]+" and it feels like "+data["current"]["feelslike"] + " while the wind speed is "+data["current"]["wind_speed"] + " kilometers per hour "+ "in cairo";
                }
                catch (Exception)
                {
                    return "sorry, i could not get the weather";
                }
            }else if((spl[0]=="calculate" | spl[0] == "4") & spl.Length > 1)
            {
                try
                {
                    // Only the second token is sent, so an expression must have no spaces:
                    // "calculate 2+3" sends "2+3", URL-encoded, while "calculate 2 + 3" sends only
                    // "2". Only WebException is caught here.
                    return new WebClient().DownloadString("http://api.mathjs.org/v4/?expr="+System.Web.HttpUtility.UrlEncode(spl[1]));
                }
                catch (WebException)
                {
                    return "sorry, i could not calculate that";
                }
            }else if(spl[0]=="gm")
            {
                try
                {
                    string json = new WebClient().DownloadString("http://api.weatherstack.com/current?access_key=YOUR_WEATHERSTACK_ACCESS_KEY&query=cairo").Replace("//n", "").Trim();
                    dynamic data = JsonConvert.DeserializeObject(json);
                    return "Good morning sir,its "+DateTime.Now.ToString()+" the weather currently is" + data["current"]["temperature"] + " and it feels like " + data["current"]["feelslike"] + " while the wind speed is " + data["current"]["wind_speed"] + " kilometers per hour ";
                }
                catch (Exception)
                {
                    return "sorry, i could not get the weather";
                }
            }else if(spl[0]=="5" & spl.Length > 1)
            {
                var words = spl.ToList();
                words.RemoveAt(0);
                // Removes the first two tokens, so the Facebook query starts at the third word.
                words.RemoveAt(0);
                var query = string.Join(" ", words.ToArray());
                openInBrowser("https://www.facebook.com/search/top/?q=" + System.Web.HttpUtility.UrlEncode(query));
                return "opened facebook for you cheif";
            }else if(spl.Length> 1)
            {
                if ((spl[0] == "who" & spl[1] == "is") | spl[0] == "5")
                {
                    var words = spl.ToList();
                    // Drops only "who", so "who is Ada" searches Facebook for "is Ada".
                    words.RemoveAt(0);
                    var query = String.Join(" ", words.ToArray());
                    openInBrowser("https://www.facebook.com/search/top/?q=" + System.Web.HttpUtility.UrlEncode(query));
                    return "opened facebook for you cheif";
                }
                else if (spl[0] == "play" & spl[1] == "music" | spl[0]=="6")
                {
                    player.PlayLooping();
                    return "playing music";
                }
                else if (spl[0] == "stop" & spl[1] == "music" | spl[0]=="7")
                {
                    player.Stop();
                    return "stopping music";
                }
                else if ((spl.Length > 2 && spl[0] == "play" && spl[1] == "mission" && spl[2] == "impossible") | spl[0]=="8")
                {
                    playermission.PlayLooping();
                    return "playing mission impossible theme";
                }
                else if ((spl.Length > 2 && spl[0] == "stop" && spl[1] == "mission" && spl[2] == "impossible") | spl[0]=="9")
                {
                    playermission.Stop();
                    return "stopping mission impossible theme";
                }
                else
                {
                    // A command of two or more words that matches nothing is sent to Google whole.
                    var words = spl.ToList();
                    var query = String.Join(" ", words.ToArray());
                    openInBrowser("https://www.google.com/search?q=" + System.Web.HttpUtility.UrlEncode(query));
                    return "here are the results i found";
                }
            }
            else
            {
                // A single unknown word, or an empty input that splits to one empty token, is also
                // sent to Google as it is.
                var words = spl.ToList();
                var query = String.Join(" ", words.ToArray());
                openInBrowser("https://www.google.com/search?q=" + System.Web.HttpUtility.UrlEncode(query));
                return "here are the results i found";
            }
        }
    }
}
