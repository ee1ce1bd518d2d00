/*
 * Platform bridge for the Twitter kit: Init receives the consumer key and secret, LogIn and LogOut
 * manage the session, and that session is passed to email requests and tweet composition.
 */
namespace TwitterKit.Internal
{
    internal interface ITwitter
    {
        void Init(string consumerKey, string consumerSecret);
        void LogIn();
        void LogOut();
        TwitterKit.Unity.TwitterSession Session();
        void RequestEmail(TwitterKit.Unity.TwitterSession session);
        void Compose(TwitterKit.Unity.TwitterSession session, string imageUri, string text, string[] hashtags);
    }
}
