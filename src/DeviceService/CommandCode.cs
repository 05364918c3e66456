/*
 * Named command codes as plain enum members, numbered from 0 in declaration order. Inserting a
 * member shifts the values of every member after it. FatekLink.Exchange takes its command as a
 * string, not as a member of this enum.
 */
namespace DeviceService
{
    /// <summary>
    /// 通讯命令代号。调用方传入的代号只记入日志：Fatek 命令由所调用的方法决定（LoopBack 4E、
    /// ReadSeriesData 44/46、WriteSeriesData 45/47、ReadMixedData 48、WriteMixedData 49），
    /// 位或字由点位地址决定。
    /// </summary>
    public enum CommandCode
    {
        Read,
        Write,
        MixedWrite,
        Get_Data,
        M_W,
        StationW,
        StationD,
        RR,
        COMMAND_46,
        P_READ_BIT_MULTI,
        P_WRITE_BIT_MULTI,
        Read_DB_MultiWords,
        Write_DB_MultiWords,
        ReadDataBlockWord,
        WriteDataBlockWord,
        ReadComputerFlag,
        WriteComputerFlag,
        RDD,
        WRD,
        Function30H,
        Function31H,
        D_W,
        FORCE_REGISTER,
        ReplayOneCoil,
        YWRNAconvText,
        Write_Seven_Segment_With_Address,
        WriteInternalRelay,
        续写多机种
    }
}
