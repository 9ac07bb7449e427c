/// <summary>
/// Holds fixed template-ID constants and int extension predicates that compare a template ID
/// against hard-coded values. It also maps a character name string to a three-digit party ID
/// string. Every member is static and keeps no state, so the members can be called in any order.
/// </summary>
public static class HackPatchExtension
{
    /// <summary>
    /// [固定処理] 油壺の特殊旗ID
    /// </summary>
    public static int OilPotTemplateId => 1001;

    /// <summary>
    /// [固定処理] 足場罠の特殊旗ID
    /// </summary>
    public static int FootholdTrapTemplateId => 1002;

    /// <summary>
    /// The ID that IsMarcille checks.
    /// </summary>
    public static int MarcilleTempleteId => 100002;

    /// <summary>
    /// 柱のテンプレートIDか
    /// </summary>
    public static bool IsPillar(this int self) => self == 100042;

    /// <summary>
    /// 魔石のテンプレートIDか
    /// </summary>
    public static bool IsMagicStone(this int self) => self == 100016;

    /// <summary>
    /// ミノタウロスのテンプレートIDか
    /// </summary>
    public static bool IsMinotaur(this int self) => self == 100003;

    /// <summary>
    /// レッドドラゴンのテンプレートIDか
    /// </summary>
    public static bool IsRedDragon(this int self) => 
        self == 100038 ||
        self == 100040;

    /// <summary>
    /// マルシルのテンプレートIDか
    /// </summary>
    public static bool IsMarcille(this int self) => self == MarcilleTempleteId;

    /// <summary>
    /// PlayTaskTableIDがプレイ終了が遅延する必要があるPlayTaskかどうか
    /// </summary>
    public static bool IsDelayedPlayTask(this int self) => self.IsRange(10014, 10018);

    public static bool TryGetPartyId(this string self ,out string partyId)
    {
        // The out parameter is set first so it is assigned on every path, including unmatched
        // names.
        partyId = string.Empty;
        // A null or unlisted name matches no case, which leaves partyId empty.
        switch (self)
        {
            case "Laios":
            {
                partyId = "001";
                break;
            }
            case "Marcille":
            {
                partyId = "002";
                break;
            }
            case "Senshi":
            {
                partyId = "003";
                break;
            }
            case "Chilchuck":
            {
                partyId = "004";
                break;
            }
            case "Izutsumi":
            {
                partyId = "005";
                break;
            }
            // This case shares "005" with the case above, so a caller cannot tell these two names
            // apart from the result.
            case "ShadowIzutsumi":
            {
                partyId = "005";
                break;
            }
        }

        // Success is read from the output itself, so a case must assign a non-empty ID or the
        // match would be reported as a miss.
        return !string.IsNullOrEmpty(partyId);
    }
}
