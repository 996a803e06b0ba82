namespace MTexasPokerUI
{
    // 当前所在的场景
    public enum VIEW_PLACE { Loading, Login, Lobby, TableList, ContestList, Table, Slot }

    // 头像的用途
    public enum AVATAR_PORTRAIT { LOBBY_FACE, TABLE_FACE, TABLE_LEFT, TABLE_LEFT_B }

    // 牌桌上打开的对话框
    public enum DialogStatus { Null, QuitDialog }
}

// 预选的自动动作
public enum AutoAction { Null, AutoFold, AutoCheck, AutoCheckFold, AutoCall, AutoCallAny, Allin }

// 玩家在牌桌上的状态
public enum StatusType { Null, Action, Allin, AutoAction, Back2Game, Fold, JoinWait, Winner }
