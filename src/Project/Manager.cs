/*
 * Declares Project's enums for game, scene and object states, plus a parameterless delegate type.
 */
namespace Project
{


    // ==============================================================
    //  Enum Collection
    // ==============================================================
    #region gameState
    public enum gameState
    {
        /// <summary>
        /// None comes first, so it is the default gameState value; ThirdCamera leaves its position
        /// untouched while the state is None.
        /// </summary>
        None,
        Ready,
        Count,
        Start,
        Pause,
        Clear,
        Over
    }
    #endregion
    #region sceneState
    public enum sceneState
    {
        None,
        Loading,
        Robby,
        Stage,
        Ingame,
        Ranking,
        Setting,
        Infomation
    }
    #endregion

    #region objectState
    public enum objectState
    {
        None,
        Idle,
        Move,
        Death
    }
    #endregion
    #region delegate
    public delegate void MyDelegate();
    #endregion
}
