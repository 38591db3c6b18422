//------------------------------------------
//MeshInfo INfo
//===========================================
// 记录当前玩家已有战舰状态
//------------------------------------------
public class MeshInfo
{
    public int tmpl;
    public bool bBuyed;
    public MeshInfo()
    {
        // -1 means no template yet; SingleGameInfoMaster.Start fills tmpl from the WarShipInfo on
        // each ship position.
        tmpl = -1;
        bBuyed = false;
    }
}
public class MeshList
{
    public MeshInfo[] meshs;
    public MeshList() { }

    public void InitMeshInfoArray(int num)
    {
        // Replaces any earlier array, so its bBuyed flags are lost; num 0 gives an empty array.
        meshs = new MeshInfo[num];
        for(int i = 0; i < num; ++i)
            meshs[i] = new MeshInfo();
    }
}
