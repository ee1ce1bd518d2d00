// Stand-in for Twitter Kit for Unity's TwitterKit.Unity.TwitterSession (only named as a type by src/TwitterKit).
namespace TwitterKit.Unity
{
    public class TwitterSession
    {
    }
}
