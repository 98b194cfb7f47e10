Add-Type -AssemblyName System.Windows.Forms
Add-Type -AssemblyName System.Drawing

function ConvertFrom-Base64Image([string]$base64) {
    New-Object System.Drawing.Bitmap (New-Object System.IO.MemoryStream (, [Convert]::FromBase64String($base64)))
}

$logo = ConvertFrom-Base64Image $env:ALVIBEX_LOGO_B64
$icon = ConvertFrom-Base64Image $env:ALVIBEX_ICON_B64

$form = New-Object System.Windows.Forms.Form
$form.Text = 'Alvibex Server Security Manager'
$form.Icon = [System.Drawing.Icon]::FromHandle($icon.GetHicon())
$form.ClientSize = $logo.Size

$picture = New-Object System.Windows.Forms.PictureBox
$picture.Dock = 'Fill'
$picture.Image = $logo
$form.Controls.Add($picture)

[System.Windows.Forms.Application]::Run($form)
