// Marks weapons that are also scene items, so EquipmentManager switches them on every client.
public interface ISceneItem
{
}
