// BrireToCamModel.Model: imported by CorrectionCtrl; no type of it is used, so it is declared empty here.
namespace BrireToCamModel.Model
{
}
