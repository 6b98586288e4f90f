/*
 * Ad outcomes; Finished, Complete and the other aliases share Success's value, so they compare
 * equal to it.
 */
namespace Advertising.Enums
{
    public enum Result
    {
        Success,
        Fail,
        NoAdvertise,
        NoInternet,
        GlobalError,
        Finished = Success,
        FINISHED = Success,
        Complete = Success,
        Completed = Success,
        success = Success
    }
}
