/*
 * Kind of member call to make: Get, Let, Method or Set.
 */
namespace PELMEDEX.Reflection
{
    public enum CallType
    {
        Get = 0,
        Let = 1,
        Method = 2,
        Set = 3
    }
}
