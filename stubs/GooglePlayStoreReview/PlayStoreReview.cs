// A plain stand-in for the in-app review plug-in: it reaches no store. The review flow is printed and
// then returns to the caller, as the real flow does when the player is done.
using System;

namespace GooglePlayStoreReview
{
    public class PlayStoreReview
    {
        public void Review(Action onFinished)
        {
            Console.WriteLine("In-app review flow ran");
            onFinished();
        }
    }
}
